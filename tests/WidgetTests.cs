/*
 * Drives seven widget and helper types directly, with no prefab or scene: it sets their public
 * fields, calls their public methods and advances time with EngineLoop.Step in chosen amounts,
 * then asserts on sprites, positions, callback order, child counts and object lifetime. Each test
 * but the MultiKeyDictionary one calls TestEnv.Fresh first, so engine state and game singletons
 * start clean. The three sprites in Frames serve only as identities, which is why the checks use
 * Assert.Same.
 */
using System.Collections.Generic;
using SydaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Widgets no prefab or scene uses, driven as their callers would. (DirectionArrow sits in
// UI/Widget/Joystick.prefab, ProgressBarComponent in StartScene, EffectNormal in Effect/DeadEffect.prefab.)
public class WidgetTests
{
    static readonly Sprite[] Frames = { new Sprite(), new Sprite(), new Sprite() };

    // An inactive object whose components get their fields before Awake, as a prefab's do.
    static GameObject Inactive(string name, params System.Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (System.Type type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    [Fact]
    public void FrameAnimationLoopsTheDefaultThenPlaysOnceAndDestroys()
    {
        TestEnv.Fresh();
        // The object stays inactive until the animation list and default name are set, so
        // activation starts the default animation with them.
        GameObject go = Inactive("Anim", typeof(Image), typeof(FrameAnimationComponent));
        var anim = go.GetComponent<FrameAnimationComponent>();
        anim.animations = new[] { new FrameAnimationComponent.AnimationInfo { name = "idle", sprites = Frames } };
        anim.defaultName = "idle";
        anim.autoDestroy = true;
        go.SetActive(true);
        Image image = go.GetComponent<Image>();
        // Activation shows frame 0 at once; the asserts below imply 0.1 s per frame, since 0.1 s
        // gives frame 1 and 0.3 s in all wraps back to frame 0 (index 3 mod 3).
        Assert.Same(Frames[0], image.overrideSprite);
        EngineLoop.Step(0.1f);
        Assert.Same(Frames[1], image.overrideSprite);
        EngineLoop.Step(0.2f);
        Assert.Same(Frames[0], image.overrideSprite);
        // autoDestroy is off only around StopAndSetFrame, so the object is still there for the
        // one-shot play that follows.
        anim.autoDestroy = false;
        anim.StopAndSetFrame(1);
        Assert.False(anim.IsPlaying());
        Assert.Same(Frames[1], image.overrideSprite);
        anim.autoDestroy = true;

        // Played once: after 0.2 s it is on frame 2 and still playing; the next 0.1 s ends it on
        // the last frame, and with autoDestroy on the object is destroyed.
        anim.Play("idle", false);
        EngineLoop.Step(0.2f);
        Assert.True(anim.IsPlaying());
        EngineLoop.Step(0.1f);
        Assert.False(anim.IsPlaying());
        Assert.Same(Frames[2], image.overrideSprite);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(go == null);
    }

    [Fact]
    public void SpriteFrameAnimationShowsItselfPlaysOnceAndKeepsTheLastFrame()
    {
        TestEnv.Fresh();
        GameObject go = Inactive("Anim", typeof(SpriteRenderer), typeof(SpriteFrameAnimationComponent));
        var anim = go.GetComponent<SpriteFrameAnimationComponent>();
        anim.animations = new[] { new SpriteFrameAnimationComponent.AnimationInfo { name = "hit", sprites = Frames } };
        // With a time scale of 2, 0.1 s reaches the last frame (index 2); 0.05 s more ends the
        // play.
        anim.timeSclae = 2f;
        // Playing on the inactive object activates it, as the next assert checks.
        anim.Play("hit", false);
        Assert.True(go.activeSelf);
        EngineLoop.Step(0.1f);
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        Assert.Same(Frames[2], renderer.sprite);
        EngineLoop.Step(0.05f);
        Assert.False(anim.IsPlaying());
        Assert.Same(Frames[2], renderer.sprite);
        // SetFrame picks the sprite by animation name and index and works after playing has
        // stopped.
        anim.SetFrame("hit", 1);
        Assert.Same(Frames[1], renderer.sprite);
    }

    [Fact]
    public void ButtonLongPressClicksOnATapAndLongPressesWhenHeld()
    {
        TestEnv.Fresh();
        var button = new GameObject("Button", typeof(Image)).AddComponent<ButtonLongPress>();
        button.mNormalSprite = Frames[0];
        button.mPressedSprite = Frames[1];
        var log = new List<string>();
        button.onClick.AddListener(() => log.Add("click"));
        button.onLongPress.AddListener(() => log.Add("long"));
        button.onUpPress.AddListener(() => log.Add("up"));
        button.onEnterEvent.AddListener(() => log.Add("enter"));
        // One short frame runs before any pointer event is sent.
        EngineLoop.Step(0.01f);
        Image image = button.GetComponent<Image>();

        // The handlers are called with null event data, which these paths accept; the image swaps
        // to the pressed sprite and back.
        button.OnPointerDown(null);
        Assert.Same(Frames[1], image.sprite);
        button.OnPointerUp(null);
        Assert.Same(Frames[0], image.sprite);
        EngineLoop.Step(0.1f);
        // A quick press and release counted as a click; now, with a 0.5 s hold time, 0.3 s of
        // holding fires nothing more.
        button.SetHoldTime(0.5f);
        button.OnPointerDown(null);
        EngineLoop.Step(0.3f);
        Assert.Equal(new[] { "click" }, log);
        // 0.6 s held in all passes the hold time, so the long press fires, and the release after
        // it logs "up" but no second click.
        EngineLoop.Step(0.3f);
        // Enter and exit act only on listeners wired in the Inspector.
        button.OnPointerEnter(null);
        button.OnPointerUp(null);
        Assert.Equal(new[] { "click", "long", "up" }, log);
    }

    /// <summary>
    /// Rows 90 high with a gap of 10 make a 100-pixel pitch, one item per row, over 20 data
    /// entries.
    /// </summary>
    class Rows : IReuseScrollRect
    {
        public readonly RectTransform Content;
        public readonly List<string> Shown = new List<string>();

        public Rows(RectTransform content)
        {
            Content = content;
        }

        public float GetItemWidth() => 300;
        public float GetItemHeight() => 90;
        public int GetItemLayoutCount() => 1;
        public float GetItemGap() => 10;
        public int Count = 20;
        public int GetAllDataCount() => Count;

        public List<Transform> CreateUIItems(int itemCount)
        {
            var items = new List<Transform>();
            for (int i = 0; i < itemCount; i++)
            {
                var item = new GameObject("Item" + i, typeof(RectTransform)).transform;
                item.SetParent(Content);
                items.Add(item);
            }
            return items;
        }

        public void UpdateItem(int itemIndex, int dataIndex)
        {
            Shown.Add(itemIndex + ":" + dataIndex);
        }
    }

    [Fact]
    public void ReuseScrollRectMovesRowsPastTheTopToTheBottomAndBack()
    {
        TestEnv.Fresh();
        var view = new GameObject("View", typeof(RectTransform));
        ((RectTransform)view.transform).sizeDelta = new Vector2(300, 300);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(view.transform);
        var scroll = view.AddComponent<ReuseScrollRectCtrl>();
        view.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        var rows = new Rows((RectTransform)content.transform);

        scroll.InitComponent(rows);
        // 20 rows at 100 pixels give a 2000-pixel content height.
        Assert.Equal(2000, rows.Content.sizeDelta.y);
        // The 300-pixel view gets six items, each showing the data entry of its own index.
        Assert.Equal(new[] { "0:0", "1:1", "2:2", "3:3", "4:4", "5:5" }, rows.Shown);
        // Row 5 sits at -(5 * 100 + 45) = -545: its pitch offset plus half the 90-pixel height.
        Assert.Equal(-545, rows.Content.GetChild(5).localPosition.y);
        rows.Shown.Clear();
        // 300 of the 1700 scrollable pixels down: row 0 is over two rows above the top.
        ScrollRect.ScrollRectEvent moved = view.GetComponent<ScrollRect>().onValueChanged;
        // With 2000 content and a 300 view, 1700 pixels scroll, so a normalized y of 1 - 300/1700
        // means 300 pixels down.
        moved.Invoke(new Vector2(0, 1 - 300 / 1700f));
        // Only item 0 moves, from the top to data entry 6, at -(6 * 100 + 45) = -645.
        Assert.Equal(new[] { "0:6" }, rows.Shown);
        Assert.Equal(-645, rows.Content.GetChild(0).localPosition.y);
        // Back at the top, item 0 returns to entry 0 at -45.
        moved.Invoke(new Vector2(0, 1));
        Assert.Equal(new[] { "0:6", "0:0" }, rows.Shown);
        Assert.Equal(-45, rows.Content.GetChild(0).localPosition.y);
        // At the bottom, the last update puts item 1 on entry 19 at -1945.
        moved.Invoke(new Vector2(0, 0));
        Assert.Equal("1:19", rows.Shown[rows.Shown.Count - 1]);
        Assert.Equal(-1945, rows.Content.GetChild(1).localPosition.y);

        // Reloading keeps six children and refills them from the top, ending on 5:5.
        scroll.ReloadItems();
        EngineLoop.Step(0.1f);
        Assert.Equal(6, rows.Content.childCount);
        Assert.Equal("5:5", rows.Shown[rows.Shown.Count - 1]);

        // With no data, reloading and then scrolling leave the content with no items.
        rows.Count = 0;
        scroll.ReloadItems();
        moved.Invoke(new Vector2(0, 0.5f));
        EngineLoop.Step(0.1f);
        Assert.Equal(0, rows.Content.childCount);
    }

    [Fact]
    public void MultiKeyDictionaryMakesInnerDictionariesOnReadOnly()
    {
        var dict = new MultiKeyDictionary<string, int, string>();
        // Reading dict["a"] makes the inner dictionary, so the assignment into it needs no prior
        // add.
        dict["a"][1] = "x";
        Assert.Equal("x", dict["a"][1]);
        Assert.True(dict.ContainsKey("a", 1));
        // The two-key ContainsKey only reads: checking "b" here does not create an entry for it.
        Assert.False(dict.ContainsKey("a", 2));
        Assert.False(dict.ContainsKey("b", 1));
        Assert.False(dict.ContainsKey("b"));
        // Reading dict["b"] returns an empty inner dictionary and adds it, so ContainsKey("b")
        // turns true.
        Assert.Empty(dict["b"]);
        Assert.True(dict.ContainsKey("b"));
    }

    [Fact]
    public void EffectBombCountsDownItsArcThenExplodes()
    {
        TestEnv.Fresh();
        var bomb = new GameObject("Bomb").AddComponent<EffectBomb>();
        bomb.mBgObj = new GameObject("Bg");
        bomb.mProgressSprite = new GameObject("Progress").AddComponent<SpriteRenderer>();
        bomb.mBombEffect = new GameObject("Boom");
        bomb.mBombEffect.SetActive(false);
        // The config's Scale 2 becomes a local scale of (2, 2, 1).
        bomb.InitEffect(new EffectConfig { Scale = 2 }, null, null, Vector3.zero);
        Assert.Equal(new Vector3(2, 2, 1), bomb.transform.localScale);

        EngineLoop.Step(1f);
        // One second in, the progress material's _Arc1 reads 270; at three seconds the bomb has
        // not gone off, and by 4.5 s the arc is 0, the blast shown and the background and progress
        // hidden.
        Assert.Equal(270f, bomb.mProgressSprite.material.GetFloat("_Arc1"));
        EngineLoop.Step(2f);
        Assert.False(bomb.mBombEffect.activeSelf);
        EngineLoop.Step(1.5f);
        Assert.Equal(0f, bomb.mProgressSprite.material.GetFloat("_Arc1"));
        Assert.True(bomb.mBombEffect.activeSelf);
        Assert.False(bomb.mBgObj.activeSelf);
        Assert.False(bomb.mProgressSprite.gameObject.activeSelf);
    }

    [Fact]
    public void EffectAfterimageLeavesFadingCopiesAlongTheCreatorsPath()
    {
        TestEnv.Fresh();
        var body = new GameObject("Unit");
        body.transform.position = new Vector3(1, 1, 0);
        body.transform.eulerAngles = new Vector3(0, 0, 30);
        // The creator is a UnitEntity whose view wraps the body object; the trail follows that
        // body's transform.
        var view = new UnitViewComponent();
        view.Setup(body);
        var creator = new UnitEntity { mUnitViewComponent = view };
        var template = new GameObject("Copy", typeof(SpriteRenderer));
        template.SetActive(false);
        // Copies take the template's scale of 3, not the config's Scale 0.
        template.transform.localScale = new Vector3(3, 3, 1);
        var trail = new GameObject("Trail").AddComponent<EffectAfterimage>();
        trail.mCopyNode = template;
        trail.InitEffect(new EffectConfig { Scale = 0 }, creator, null, Vector3.zero);

        EngineLoop.Step(0.1f);
        // A change in z alone leaves no copy; the 0.12 shift in x on the next frame makes one.
        body.transform.position = new Vector3(1, 1, 5);
        EngineLoop.Step(0.1f);
        Assert.Equal(0, trail.transform.childCount);
        body.transform.position = new Vector3(1.12f, 1, 5);
        EngineLoop.Step(0.1f);
        Assert.Equal(1, trail.transform.childCount);
        Transform copy = trail.transform.GetChild(0);
        Assert.True(copy.gameObject.activeSelf);
        // The copy sits where the body is and takes its 30-degree rotation.
        Assert.True((copy.position - body.transform.position).magnitude < 1e-4f);
        Assert.Equal(30f, copy.eulerAngles.z, 3);
        Assert.Equal(3f, copy.localScale.x);
        // After about half a second the copy has faded to alpha 0 and shrunk from 3 to 0.5, and
        // the next 0.1 s removes it.
        EngineLoop.Step(0.49f);
        Assert.Equal(0f, copy.GetComponent<SpriteRenderer>().color.a, 2);
        Assert.Equal(0.5f, copy.localScale.x, 2);
        EngineLoop.Step(0.1f);
        Assert.Equal(0, trail.transform.childCount);

        // 0.02 carried over plus 0.08 makes one more copy; destroying the trail stops its fade.
        body.transform.position = new Vector3(1.2f, 1, 5);
        EngineLoop.Step(0.01f);
        Transform second = trail.transform.GetChild(0);
        // The second copy is taken off the trail first, so destroying the trail does not take it
        // too; its alpha stays above 0.5 a second later.
        second.SetParent(null);
        Object.Destroy(trail.gameObject);
        EngineLoop.Step(0.01f);
        EngineLoop.Step(1f);
        Assert.True(second.GetComponent<SpriteRenderer>().color.a > 0.5f);
    }
}
