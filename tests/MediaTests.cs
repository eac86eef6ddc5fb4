/*
 * Tests the screenshot, render-to-texture, UV-mapping, sprite-sorting and bounds helpers. JpegSize
 * reads the width and height from a JPEG's start-of-frame header, so written files can be checked
 * without decoding them. ShowGame opens the game screen and returns its canvas. The UV tests build
 * UVMapper2D objects over the shared three-vertex Quad and compare the UVs written to each
 * mapper's own mesh.
 */
using System.IO;
using System.Linq;
using SVGImporter.Rendering;
using UnityEngine;
using Xunit;

public class MediaTests
{
    static (int, int) JpegSize(byte[] b)
    {
        Assert.True(b[0] == 0xFF && b[1] == 0xD8);
        // After the FF D8 start marker, each segment is a marker byte pair followed by a
        // big-endian length that counts itself, so i advances by 2 + length until the marker is
        // SOF0 to SOF2 (C0 to C2). In that segment byte i+4 is the precision, then come the height
        // at i+5..6 and the width at i+7..8, returned as (width, height).
        int i = 2;
        while (b[i + 1] < 0xC0 || b[i + 1] > 0xC2) i += 2 + (b[i + 2] << 8 | b[i + 3]);
        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
    }

    static Canvas ShowGame()
    {
        CanvasSwitcher.instance.showScreen(CanvasSwitcher.GAME);
        // Two frames let the screen switch finish before its canvas is read.
        Engine.Step(2);
        return CanvasSwitcher.getActiveScreen(CanvasSwitcher.GAME).canvas;
    }

    [Fact]
    public void J18_ScreenshotHidesGameCanvasThenSavesAndShares()
    {
        TestHost.NewRun();
        // The resolution is put back to 1280 x 720 in finally, so later tests see the usual
        // screen.
        Screen.SetResolution(64, 40, false);
        try
        {
            Canvas canvas = ShowGame();
            Texture2D shot = null;
            Screenshot.Capture(t => shot = t);
            // Capture hides the game canvas at once and delivers the texture only on the next
            // frame, when the canvas is shown again.
            Assert.False(canvas.enabled);
            Assert.Null(shot);
            Engine.Step();
            Assert.True(canvas.enabled);
            Assert.Equal((64, 40), (shot.width, shot.height));

            // Sharing writes one JPEG of the capture into persistentDataPath and starts a single
            // Android activity whose intent carries the file URI and the image/jpeg type.
            Screenshot.ShareScreenshot("x");
            string path = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.jpg"));
            Assert.Equal((64, 40), JpegSize(File.ReadAllBytes(path)));
            AndroidJavaObject intent = Assert.Single(AndroidJavaObject.startedActivities);
            Assert.Contains("file://" + path, intent.ToString());
            Assert.Contains(intent.calls, c => c[0].Equals("setType") && c[1].Equals("image/jpeg"));
        }
        finally { Screen.SetResolution(1280, 720, false); }
    }

    [Fact]
    public void SaveTextureAsJpgWritesTheLastCaptureOrNothing()
    {
        TestHost.NewRun();
        string path = Path.Combine(Path.GetTempPath(), "shot-test.jpg");
        File.Delete(path);
        // After Clear there is no capture, so neither overload writes a file.
        Screenshot.Clear();
        Screenshot.SaveTextureAsJPG(path);
        Screenshot.SaveTextureAsJPG(null, path);
        Assert.False(File.Exists(path));
        ShowGame();
        Screenshot.Capture(null);
        Engine.Step();
        // Once a capture exists, the one-argument overload writes it at screen size.
        Screenshot.SaveTextureAsJPG(path);
        Assert.Equal((Screen.width, Screen.height), JpegSize(File.ReadAllBytes(path)));
        File.Delete(path);
    }

    [Theory]
    [InlineData(4f, 2f, 72, 144, false)]
    [InlineData(1f, 3f, 10, 3, true)]
    public void J19_CaptureScreenSizesTextureAndPutsStateBack(float w, float h, int ppm, int width, bool active)
    {
        TestHost.NewRun();
        GameObject root = new GameObject("Root") { layer = 3 };
        GameObject part = new GameObject("Part", typeof(MeshRenderer)) { layer = 5 };
        part.transform.SetParent(root.transform);
        root.transform.position = new Vector3(1, 2, 0);
        root.SetActive(active);

        // The texture is ppm high and ppm × w / h wide: 72 × 4 / 2 = 144, and 10 × 1 / 3 = 3.33
        // gives 3.
        RenderTexture rt = RenderTextureUtils.CaptureScreen(new Vector2(w, h), new Vector2(0, 1), root.transform, 10f, ppm);

        Assert.Equal((width, ppm), (rt.width, rt.height));
        // The layers and the root's active state are put back after the capture, whether or not
        // the root started active.
        Assert.Equal((3, 5, active), (root.layer, part.layer, root.activeSelf));
        Camera camera = Object.FindObjectsOfType<Camera>().Single();
        // The camera stands at the root's (1, 2) plus the (0, 1) offset and 10 units back, with
        // half the height as its orthographic size; a culling mask of int.MinValue has only bit 31
        // set.
        Assert.Equal(new Vector3(1, 3, -10), camera.transform.position);
        Assert.Equal((h / 2, int.MinValue), (camera.orthographicSize, camera.cullingMask));
        // The temporary camera is gone after one frame.
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<Camera>());
    }

    /// <summary>
    /// Used as the source mesh, which the mappers must leave without UVs.
    /// </summary>
    static readonly Vector3[] Quad = { new Vector3(0, 0), new Vector3(2, 0), new Vector3(0, 1) };

    static UVMapper2D Mapper(Mesh mesh)
    {
        var m = new GameObject("Mapper", typeof(MeshRenderer), typeof(MeshFilter), typeof(UVMapper2D)).GetComponent<UVMapper2D>();
        m.sharedMesh = mesh;
        return m;
    }

    [Fact]
    public void J20_UvMappersFollowTheControlledGroup()
    {
        TestHost.NewRun();
        Mesh mesh = new Mesh { vertices = Quad };
        UVMapper2D a = Mapper(mesh), b = Mapper(mesh);
        var group = new GameObject("Group", typeof(UVMapperGroup2D)).GetComponent<UVMapperGroup2D>();
        // The null slot is skipped, and b after it is still mapped.
        group.uvMappers = new[] { a, null, b };
        var control = new GameObject("Control", typeof(UvMapperGroupPositionControll)).GetComponent<UvMapperGroupPositionControll>();
        control.group = group;
        control.positionOffset = new Vector2(0, 1);
        control.scaleOffset = new Vector2(4, 1);
        control.transform.position = new Vector3(1, 0, 0);
        control.transform.localScale = new Vector3(1, 2, 1);

        Engine.Step(2);

        // b's mapping takes the control's position (1, 0) plus positionOffset (0, 1).
        Assert.Equal(new Vector2(1, 1), b.vrTransform.position);
        Vector2[] uv = b.GetComponent<MeshFilter>().sharedMesh.uv;
        // The UVs fit (vertex − (1, 1)) / (4, 2) + 0.5, where (4, 2) is scaleOffset (4, 1) times
        // the control's scale (1, 2); vertex (2, 0) gives ((2 − 1) / 4 + 0.5, (0 − 1) / 2 + 0.5) =
        // (0.75, 0).
        Assert.Equal(new[] { new Vector2(0.25f, 0f), new Vector2(0.75f, 0f), new Vector2(0.25f, 0.5f) }, uv);
        // The assigned mesh keeps no UVs, so the mapper writes into a mesh of its own.
        Assert.Empty(mesh.uv);
    }

    [Fact]
    public void UvMapperMapsInLocalOrWorldSpaceAndDropsAMissingMesh()
    {
        TestHost.NewRun();
        UVMapper2D m = Mapper(new Mesh { vertices = Quad });
        m.vrTransform.TRS(new Vector2(2, 0), 90, new Vector2(1, 2));
        m.transform.position = new Vector3(2, 0, 0);
        MeshFilter filter = m.GetComponent<MeshFilter>();
        Engine.Step();
        Vector2[] local = filter.sharedMesh.uv;
        // In local space, vertex (0, 0) minus the position (2, 0) is (−2, 0); turned back by 90°
        // it becomes (0, 2), divided by the scale (1, 2) it becomes (0, 1), and adding 0.5 gives
        // (0.5, 1.5).
        Assert.True(local[0] == new Vector2(0.5f, 1.5f), local[0].ToString());

        m.worldSpace = true;
        Engine.Step();
        Vector2[] world = filter.sharedMesh.uv;
        // World space first adds the object's x of 2: vertex (0, 0) lands on the mapping's centre
        // at (0.5, 0.5), and vertex (2, 0), at world (4, 0), goes through the same steps to (0.5,
        // −0.5).
        Assert.True(world[0] == new Vector2(0.5f, 0.5f) && world[1] == new Vector2(0.5f, -0.5f), string.Join(" ", world));

        m.sharedMesh = new Mesh { vertices = new[] { Vector3.zero } };
        Engine.Step();
        // A one-vertex mesh gets one UV, and a null mesh leaves the filter without a mesh.
        Assert.Single(filter.sharedMesh.uv);
        m.sharedMesh = null;
        Engine.Step();
        Assert.Null(filter.sharedMesh);
    }

    static Transform Node(string name, Transform parent, bool renderer = true)
    {
        var go = renderer ? new GameObject(name, typeof(MeshRenderer)) : new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform;
    }

    [Fact]
    public void J21_SpriteSorterNumbersDepthFirstSkippingOwnSorters()
    {
        TestHost.NewRun();
        Transform root = new GameObject("Root", typeof(SpriteSorter)).transform;
        root.GetComponent<SpriteSorter>().layerIndexStart = 10;
        Transform a = Node("A", root), a1 = Node("A1", a), b1 = Node("B1", Node("B", root, false));
        Transform c = Node("C", root), c1 = Node("C1", c), e1 = Node("E1", Node("E", root, false)), d = Node("D", root);
        c.gameObject.AddComponent<SpriteSorter>().layerIndexStart = 50;
        // B and E have no renderer, and C and E carry their own sorters starting at 50 and 70.
        e1.parent.gameObject.AddComponent<SpriteSorter>().layerIndexStart = 70;

        Engine.Step();

        // The root numbers renderers depth first from 10 (A, A1, B1, then D as 13) and leaves the
        // subtrees of C and E to their own sorters. C's own renderer keeps the default 0, while
        // its child C1 gets 50 and E1 gets 70.
        Assert.Equal(new[] { 10, 11, 12, 0, 50, 70, 13 }, new[] { a, a1, b1, c, c1, e1, d }.Select(t => t.GetComponent<Renderer>().sortingOrder));
    }

    [Fact]
    public void RecalculateBoundsChildrenRecalculatesEveryMesh()
    {
        TestHost.NewRun();
        GameObject root = new GameObject("Root", typeof(MeshFilter));
        GameObject child = new GameObject("Child", typeof(MeshFilter)), grandchild = new GameObject("Grandchild", typeof(MeshFilter));
        GameObject empty = new GameObject("Empty", typeof(MeshFilter));
        child.transform.SetParent(root.transform);
        grandchild.transform.SetParent(child.transform);
        empty.transform.SetParent(root.transform);
        Mesh[] meshes = { new Mesh { vertices = Quad }, new Mesh { vertices = new[] { new Vector3(-1, -1), new Vector3(3, 1) } } };
        root.GetComponent<MeshFilter>().sharedMesh = meshes[0];
        grandchild.GetComponent<MeshFilter>().sharedMesh = meshes[1];

        // Adding the component recalculates the bounds right away, with no frame stepped, and the
        // Empty filter without a mesh does not stop it.
        root.AddComponent<RecalculateBoundsChildren>();

        // Quad spans 0..2 in x and 0..1 in y, a size of (2, 1, 0); the grandchild's mesh spans
        // −1..3 in x and −1..1 in y, with its centre at (1, 0, 0).
        Assert.Equal(new Vector3(2, 1, 0), meshes[0].bounds.size);
        Assert.Equal(new Vector3(1, 0, 0), meshes[1].bounds.center);
    }

    [Fact]
    public void J22_SettersReportOnlyAChange()
    {
        Color color = new Color(1, 0, 0, 1);
        // Each setter returns false and leaves the field alone when the new value equals the old
        // one, and returns true after assigning a different value.
        Assert.False(SetPropertyUtility.SetColor(ref color, new Color(1, 0, 0, 1)));
        Assert.True(SetPropertyUtility.SetColor(ref color, new Color(1, 0, 0, 0.5f)));
        Assert.Equal(0.5f, color.a);
        Vector2 v = Vector2.one;
        Assert.False(SetPropertyUtility.SetStruct(ref v, new Vector2(1, 1)));
        Assert.True(SetPropertyUtility.SetStruct(ref v, Vector2.zero));
        Assert.Equal(Vector2.zero, v);
    }

    [Fact]
    public void SetClassComparesByEqualsAndNulls()
    {
        string s = null;
        Assert.False(SetPropertyUtility.SetClass(ref s, null));
        Assert.True(SetPropertyUtility.SetClass(ref s, "ab"));
        // A different string instance with equal text counts as unchanged, so the comparison uses
        // Equals; null to null is unchanged as well, while a string to null is a change.
        Assert.False(SetPropertyUtility.SetClass(ref s, new string('a', 1) + "b"));
        Assert.True(SetPropertyUtility.SetClass(ref s, null));
        Assert.Null(s);
    }
}
