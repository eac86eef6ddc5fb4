/*
 * Builds the in-game control UI by spawning the phone prefab inside a container, and briefly shows
 * counters when bones or bulbs are collected. While enabled, it listens to Collectible.OnCollect.
 * Each bulb or bone collected updates the matching label as collected/total for the loaded level,
 * then plays a tween that fades that group in and back out. The pause button is shown only while
 * PlayerInput.focusable is false.
 */
using Melderel;
using Rewired;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasGameControlls : UIBehaviour
{
    public RectTransform container;
    public GameObject phonePrefab;
    public GameObject tabletPrefab;
    public VrSVGImage buttonBackground;
    public GameObject vignette;
    public Button pauseButton;
    public CanvasGroup boneGroup;
    public Text boneCountLabel;
    public CanvasGroup bulbGroup;
    public Text bulbCountLabel;
    
    protected MPICharacterController characterController;
    
    protected Checkpoint firstCheckpoint;
    protected TinyTween boneTween;
    protected TinyTween bulbTween;
    protected float hilightAlpha;
    
    protected override void Awake()
    {
        base.Awake();

        Init();

        // bone tween
        boneTween = new TinyTween(1f, null, TinyTween.WrapMode.ONCE, null, (a) => {
            boneGroup.alpha = boneTween.normalizedProgress;
        }, (a) => {
            boneTween.direction = false;
            boneTween.Play();
        });
        boneTween.target = this;
        // The tween is stopped and the alpha zeroed so the counter stays invisible until the first
        // collection.
        boneTween.Stop();
        boneGroup.alpha = 0f;

        // bulb tween
        bulbTween = new TinyTween(1f, null, TinyTween.WrapMode.ONCE, null, (a) => {
            bulbGroup.alpha = bulbTween.normalizedProgress;
        }, (a) => {
            bulbTween.direction = false;
            bulbTween.Play();
        });
        bulbTween.target = this;
        bulbTween.Stop();
        bulbGroup.alpha = 0f;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled canvas from receiving
        // collection events.
        Collectible.OnCollect += onCollect;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Collectible.OnCollect -= onCollect;
    }

    void LateUpdate()
    {
        if (PlayerInput.focusable)
        {
            pauseButton.gameObject.SetActive(false);
        } else {
            pauseButton.gameObject.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        bulbTween.Destroy();
        bulbTween = null;
        boneTween.Destroy();
        boneTween = null;
    }

    public void Init()
    {
        CreatePhoneUI();
    }

    private void CreatePhoneUI()
    {
        // The prefab is spawned at the container's pose and reparented. Its scale is then reset
        // and its offsets zeroed so the rect stretches exactly to its anchors inside the
        // container.
        var go = Instantiate(phonePrefab, container.position, container.rotation);
        go.transform.SetParent(container);
        go.transform.localScale = Vector3.one;
        var rect = (RectTransform)go.transform;
        rect.offsetMin = Vector3.zero;
        rect.offsetMax = Vector3.zero;
    
    }

    private void CreateTabletUI()
    {
        var go = Instantiate(tabletPrefab, container.position, container.rotation);
        go.transform.SetParent(container);
        go.transform.localScale = Vector3.one;
        var rect = (RectTransform)go.transform;
        rect.offsetMin = Vector3.zero;
        rect.offsetMax = Vector3.zero;
    }

    private void onCollect(Collectible collectible)
    {
        if (collectible == null)
        {
            return;
        }

        // The label reads, for example, 3/7: the saved count for the loaded level over the length
        // of that level's bulb array. Setting direction true restarts the fade-in.
        if (collectible.collectibleAsset is BulbAsset)
        {
            var maxBulbs = SceneManager.loadedScene.level.bulbs.Length;
            bulbCountLabel.text = SaveManager.GetBulbsInLevel(SceneManager.loadedScene.level).ToString() + "/" + maxBulbs.ToString();
            bulbTween.direction = true;
            bulbTween.Play();
        }
        if (collectible.collectibleAsset is BoneAsset)
        {
            var maxBones = SceneManager.loadedScene.level.bones.Length;
            boneCountLabel.text = SaveManager.GetBonesInLevel(SceneManager.loadedScene.level).ToString() + "/" + maxBones.ToString();
            boneTween.direction = true;
            boneTween.Play();
        }
    }
}
