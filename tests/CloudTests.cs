/*
 * Tests cloud platforms that can be dragged, crafted, split and ridden. Asset makes one
 * CraftingAsset per letter, whose prefab carries a CloudController with its platform and a trigger
 * collider. Scene resets the run and sets up a 1280 x 720 screen, an orthographic camera, 10 x 6
 * RectMovementBounds and a Crafting group holding the recipe a + b = c, then instantiates the
 * requested clouds under that group. Pointer input is simulated with PointerEventData from Finger,
 * whose world coordinates Px turns into pixels, together with Input.touchCount. Clouds reads the
 * group's current craftables after merges and splits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CloudTests
{
    /// <summary>
    /// Static, so the three assets and their prefabs are built once and shared by every test in the
    /// class.
    /// </summary>
    static CraftingAsset a = Asset("a"), b = Asset("b"), c = Asset("c");
    static CraftingPairAsset recipe = ScriptableObject.CreateInstance<CraftingPairAsset>().Set("_firstElement", a).Set("_secondElement", b).Set("_product", c);
    Crafting crafting;
    RectMovementBounds bounds;

    static CraftingAsset Asset(string id)
    {
        var asset = ScriptableObject.CreateInstance<CraftingAsset>();
        using (Engine.Prefabs())
        {
            var go = new GameObject(id, typeof(Rigidbody2D), typeof(Collider2D), typeof(OneWayPlatform), typeof(CloudController));
            var cloud = go.GetComponent<CloudController>();
            cloud.craftingAsset = asset;
            cloud.platform = go.GetComponent<OneWayPlatform>();
            // The trigger collider sits on a child object, apart from the collider on the cloud
            // itself.
            cloud.triggerCollider = new GameObject("Trigger", typeof(Collider2D)).GetComponent<Collider2D>();
            cloud.triggerCollider.transform.SetParent(go.transform);
            return asset.Set("_prefab", go);
        }
    }

    // Camera (72 px a world unit, the screen's centre at the origin), bounds 10 x 6 and a crafting
    // group of clouds; recipe a + b = c.
    CloudController[] Scene(params (CraftingAsset kind, float x, float y)[] clouds)
    {
        TestHost.NewRun();
        Screen.SetResolution(1280, 720, false);
        var cam = new GameObject("Camera", typeof(Camera), typeof(CameraController));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographic = true;
        bounds = new GameObject("Bounds", typeof(RectMovementBounds)).GetComponent<RectMovementBounds>();
        bounds.size = new Vector2(10, 6);
        bounds.visual = new GameObject("Visual");
        var group = new GameObject("Clouds");
        var made = clouds.Select(k => Object.Instantiate(k.kind.prefab, new Vector3(k.x, k.y), Quaternion.identity).GetComponent<CloudController>()).ToArray();
        foreach (var cloud in made)
        {
            cloud.transform.SetParent(group.transform);
            cloud.bounds = bounds;
        }
        crafting = group.AddComponent<Crafting>();
        crafting.craftingPairs = new[] { recipe };
        return made;
    }

    /// <summary>
    /// Converts world coordinates to screen pixels for this camera at 72 px a unit from the centre
    /// (640, 360), e.g. Px(2, 1) = (784, 432).
    /// </summary>
    static Vector2 Px(float x, float y) => new Vector2(640 + 72 * x, 360 + 72 * y);

    /// <summary>
    /// pressPosition equals position, so each new finger starts as a press on the spot.
    /// </summary>
    static PointerEventData Finger(int id, float x, float y) =>
        new PointerEventData(null) { pointerId = id, position = Px(x, y), pressPosition = Px(x, y) };

    /// <summary>
    /// Compares only x and y, within 1e-3; the z of the position is dropped by the Vector2
    /// conversion.
    /// </summary>
    static void Near(float x, float y, Component at) => Assert.True(Vector2.Distance(new Vector2(x, y), at.transform.position) < 1e-3f);

    CloudController[] Clouds() => crafting.craftables.Cast<CloudController>().ToArray();

    [Fact]
    public void J3_CraftingMergesEitherOrderHalfwayAndSplitsBack_NoRecipeNoChange()
    {
        var clouds = Scene((a, -1, 0), (b, 3, 2));
        var merged = new List<ICraftable>();
        crafting.onMerge.AddListener(merged.Add);
        ICraftable first, second;
        // Merging a cloud with itself yields null, and splitting a cloud that no recipe produces
        // returns Vector3.zero and leaves the scene alone.
        Assert.Null(crafting.Merge(clouds[0], clouds[0]));
        Assert.Equal(Vector3.zero, crafting.Split(clouds[0], out first, out second));

        // b + a still finds the a + b recipe, and the product sits halfway between (3, 2) and (−1,
        // 0), at (1, 1).
        var product = (CloudController)crafting.Merge(clouds[1], clouds[0]);
        Assert.Same(c, product.craftingAsset);
        Near(1, 1, product);
        Assert.Equal(new ICraftable[] { product }, crafting.craftables);
        Assert.Same(product, merged.Single());
        // The source clouds are destroyed, which Unity completes only at the end of a frame, hence
        // the step before the null checks.
        Engine.Step();
        Assert.True(clouds[0] == null && clouds[1] == null);

        // Split returns the position it split at and hands back the ingredients in recipe order,
        // with the second placed at that spot.
        Assert.Equal(new Vector3(1, 1), crafting.Split(product, out first, out second));
        Assert.Same(a, first.craftingAsset);
        Assert.Same(b, second.craftingAsset);
        Near(1, 1, (Component)second);
        Assert.Equal(new[] { first, second }, crafting.craftables);
        Engine.Step();
        Assert.True(product == null);
    }

    [Fact]
    public void J4_PointerDragsTheCloudInsideItsBounds()
    {
        var cloud = Scene((a, 0, 0))[0];
        Input.touchCount = 1;
        var finger = Finger(0, 0, 0);
        cloud.OnPointerDown(finger);
        Assert.True(bounds.visual.activeSelf);

        finger.position = Px(2, 1);
        Engine.Step(60);
        Near(2, 1, cloud);
        // x = 7 lies beyond the bounds' half-width of 5 around the origin, so the cloud stops at
        // (5, −1).
        finger.position = Px(7, -1);
        Engine.Step(60);
        Near(5, -1, cloud);

        // Letting go hides the bounds visual that the press had shown.
        cloud.OnPointerUp(finger);
        Assert.False(bounds.visual.activeSelf);

        // All input released without a pointer-up reaching the cloud: a later press still drags it.
        cloud.OnPointerDown(finger);
        // The touch count drops to zero for 20 frames while the cloud is still held; a fresh press
        // with a new pointer id then drags the cloud from (5, −1) as usual.
        Input.touchCount = 0;
        Engine.Step(20);
        Input.touchCount = 1;
        finger = Finger(1, 5, -1);
        cloud.OnPointerDown(finger);
        finger.position = Px(3, 0);
        Engine.Step(60);
        Near(3, 0, cloud);
    }

    [Fact]
    public void Cloud_SecondFingerLiftingLeavesTheDragRunning_OwnerReleaseEndsIt()
    {
        var cloud = Scene((a, 0, 0))[0];
        Input.touchCount = 2;
        PointerEventData owner = Finger(0, 0, 0), tap = Finger(1, 0.5f, 0);
        cloud.OnPointerDown(owner);
        cloud.OnPointerDown(tap);
        Engine.Step();
        // The second finger lifts, and the owner, which pressed first, keeps dragging.
        cloud.OnPointerUp(tap);
        Input.touchCount = 1;
        owner.position = Px(-2, 1);
        Engine.Step(60);
        Near(-2, 1, cloud);
        Assert.True(bounds.visual.activeSelf);

        cloud.OnPointerUp(owner);
        Assert.False(bounds.visual.activeSelf);
        // After the owner's release, moving that finger no longer moves the cloud.
        owner.position = Px(1, 1);
        Engine.Step(60);
        Near(-2, 1, cloud);
    }

    [Theory]
    [InlineData(0, 10, true)]
    [InlineData(0, 20, false)]
    [InlineData(-2, 20, true)]
    [InlineData(-3, 20, true)]
    public void Cloud_DoubleTapOrPointerMinus2Or3Splits_SlowSecondTapDoesNot(int id, int framesBetween, bool splits)
    {
        // Cloud c is a recipe product, so it can split. With id 0, two presses 10 frames apart
        // split it and 20 frames apart do not, while pointer ids −2 and −3 split it even at 20
        // frames. The isActiveAndEnabled checks skip the later calls once the cloud has split
        // away.
        var cloud = Scene((c, 1, 0))[0];
        var finger = Finger(id, 1, 0);
        Input.touchCount = 1;
        Engine.Step(5);
        cloud.OnPointerDown(finger);
        if (cloud.isActiveAndEnabled) cloud.OnPointerUp(finger);
        Engine.Step(framesBetween);
        if (cloud.isActiveAndEnabled) cloud.OnPointerDown(finger);
        Engine.Step();

        Assert.Equal(splits, cloud == null);
        Assert.Equal(splits ? 2 : 1, Clouds().Length);
        if (!splits) return;
        // The halves sit 0.5 to either side of the original x = 1.
        Near(0.5f, 0, Clouds()[0]);
        Near(1.5f, 0, Clouds()[1]);
    }

    [Fact]
    public void Cloud_PinchSplitsIntoHalvesFollowingTheFingers_MergeOnlyAfterParting()
    {
        var cloud = Scene((c, 0, 0))[0];
        Input.touchCount = 2;
        PointerEventData left = Finger(0, -0.5f, 0), right = Finger(1, 0.5f, 0);
        cloud.OnPointerDown(left);
        cloud.OnPointerDown(right);
        right.position = Px(0.7f, 0);
        Engine.Step();
        // Spreading the fingers from 1.0 to 1.2 apart is not yet enough to split the cloud.
        Assert.True(cloud.isActiveAndEnabled);

        left.position = Px(-2, 0);
        right.position = Px(2, 1);
        Engine.Step(60);
        // After the wider pinch each half follows its finger, and Clouds lists the left half
        // first.
        var halves = Clouds();
        Near(-2, 0, halves[0]);
        Near(2, 1, halves[1]);

        // The first trigger entry does not merge the halves; only an exit followed by a new entry
        // does, so halves still touching as they part stay apart.
        foreach (string message in new[] { "OnTriggerEnter2D", "OnTriggerExit2D", "OnTriggerEnter2D" })
        {
            Assert.Equal(2, Clouds().Length);
            halves[0].SendMessage(message, halves[1].triggerCollider);
        }
        var merged = Clouds().Single();
        Assert.Same(c, merged.craftingAsset);
        // The merged cloud lands midway between (−2, 0) and (2, 1), and the left finger goes on
        // dragging it.
        Near(0, 0.5f, merged);
        left.position = Px(-1, -1);
        Engine.Step(60);
        Near(-1, -1, merged);
    }

    [Theory]
    [InlineData(0f, null)]
    [InlineData(19.9f, "cloudrider")]
    [InlineData(49.9f, "cloudridermaster")]
    [InlineData(199.9f, "cloudriderexpert")]
    public void Cloud_RidingAddsDistanceAndReportsOneRiderTier(float ridden, string tier)
    {
        var cloud = Scene((a, 0, 0))[0];
        // The character's collision puts it on the cloud before the drag begins.
        new GameObject("Character", typeof(MPICharacterController)).SendMessage("OnCollisionEnter2D", new Collision2D(cloud.GetComponent<Collider2D>()));
        // Seeds the saved distance with ridden; the 2.1 to 2.3 that the drag adds takes 19.9, 49.9
        // and 199.9 to the tier named in their row, and 0 to no tier.
        SaveManager.AddCloudDistance(ridden);
        Input.touchCount = 1;
        var finger = Finger(0, 0, 0);
        cloud.OnPointerDown(finger);
        finger.position = Px(4, 0);
        Engine.Step(100);

        // AddCloudDistance(0) reads back the total without changing it.
        Assert.InRange(SaveManager.AddCloudDistance(0), ridden + 2.1f, ridden + 2.3f);
        string[] saved = SaveManager.GetAchievements() ?? new string[0];
        if (tier == null) Assert.Empty(saved);
        else Assert.EndsWith("." + tier, Assert.Single(saved));
    }
}
