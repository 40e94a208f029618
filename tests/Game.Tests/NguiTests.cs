using System.Collections.Generic;
using System.IO;
using FrameWork;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The game's NGUI use: clicks wired by Utils, a pop that hides when its tween ends, a grid of icons a view lays out.
public class NguiTests
{
    /// <summary>
    /// Starts the world, creates the player and runs one frame, so start-up behaviours have run
    /// before a test touches the UI; each test here calls it first.
    /// </summary>
    static void Boot()
    {
        GameWorld.Start();
        Singleton<GameMgr>.Instance().InitPlayer();
        Engine.Step();
    }

    [Fact]
    public void UtilsOnClick_AClickRunsTheGameDelegate_AndNullUnwiresIt()
    {
        Boot();
        Transform button = new GameObject("Button").transform;
        button.parent = UIMgr.UIRoot;
        List<GameObject> clicked = new List<GameObject>();
        Utils.OnClick(button, go => clicked.Add(go));

        UICamera.Click(button.gameObject);
        Engine.Step();
        Assert.Equal(new[] { button.gameObject }, clicked);

        // Null removes the handler, so this click adds nothing. The button is then deactivated, so
        // wiring it again and clicking the inactive object must add nothing either, leaving only
        // the entry from the first click.
        Utils.OnClick(button, null);
        UICamera.Click(button.gameObject);
        button.gameObject.SetActive(false);
        Utils.OnClick(button, go => clicked.Add(go));
        UICamera.Click(button.gameObject);
        Engine.Step();
        Assert.Single(clicked);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NormalPop_ShowsTheText_AndHidesWhenItsLabelHasFaded()
    {
        Boot();
        Singleton<UIPopsMgr>.Instance().CreateNormalPop("BindingPhone01");
        Engine.Step();

        GameObject pop = MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.NORMALPOP);
        Transform label = pop.transform.Find("Label");
        Assert.Equal("该账号绑定过手机，不再发放绑定奖励", label.GetComponent<UILabel>().text);
        TweenAlpha fade = label.GetComponent<TweenAlpha>();
        // The pop must outlive delay plus duration of the fade: 0.1 s before that point it is
        // still active, and after the last 0.1 s it is hidden with the label at the tween's end
        // alpha.
        float seconds = fade.delay + fade.duration;

        Engine.RunSeconds(seconds - 0.1f);
        Assert.True(pop.activeInHierarchy);
        Engine.RunSeconds(0.1f);
        Assert.False(pop.activeInHierarchy);
        Assert.Equal(fade.to, label.GetComponent<UILabel>().alpha);
    }

    [Fact]
    public void PlayerIconList_LaysTheIconsOutById_OneSelectedAtATime_CancelClears()
    {
        Boot();
        // the list as its prefab holds it: a grid and a selectable icon to copy
        GameObject prefab = Resources.Load<GameObject>("UIPlayerIconList");
        UIGrid grid = prefab.transform.Find("Icons/Grid").GetComponent<UIGrid>();
        // Grid and toggle settings go on the prefab before Instantiate so the copy inherits them.
        // With 3 per line and 120 by 130 cells, icon index 4 lands at (120 * 1, -130 * 1, 0).
        grid.cellWidth = 120;
        grid.cellHeight = 130;
        grid.maxPerLine = 3;
        Transform icon = prefab.transform.Find("Icon");
        icon.GetComponent<UIToggle>().group = 7;
        prefab.GetComponent<UIPlayerIconList>().m_icon = icon;

        GameObject view = (GameObject)Object.Instantiate(prefab);
        view.transform.parent = UIMgr.UIRoot;
        Engine.Step();

        List<PlayerIconTemplate> icons = TemplateMgr<PlayerIconTemplateMgr, PlayerIconTemplate>.Dic.GetTotalDic;
        // Icons are expected in TemplateId order, each as a grid child named by its id, so index i
        // maps to row i / 3 and column i % 3.
        icons.Sort((a, b) => a.TemplateId.CompareTo(b.TemplateId));
        Transform gridTf = view.transform.Find("Icons/Grid");
        Assert.Equal(icons.Count, gridTf.childCount);
        for (int i = 0; i < icons.Count; i++)
        {
            Transform t = gridTf.Find(icons[i].TemplateId.ToString());
            Assert.Equal(icons[i].Icon, t.GetComponent<UISprite>().spriteName);
            Assert.Equal(new Vector3(120 * (i % 3), -130 * (i / 3), 0), t.localPosition);
        }

        Transform first = gridTf.Find(icons[0].TemplateId.ToString());
        Transform second = gridTf.Find(icons[1].TemplateId.ToString());
        UICamera.Click(first.gameObject);
        UICamera.Click(second.gameObject);
        // Both toggles share group 7, so selecting the second clears the first.
        Assert.False(first.GetComponent<UIToggle>().value);
        Assert.True(second.GetComponent<UIToggle>().value);

        // Cancel must both hide the view and clear the selected toggle.
        UICamera.Click(view.transform.Find("cancel").gameObject);
        Engine.Step();
        Assert.False(view.activeSelf);
        Assert.False(second.GetComponent<UIToggle>().value);
        Assert.Empty(Engine.Exceptions);
    }
}
