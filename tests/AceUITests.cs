// The rules of the game's Ace UI parts that the screens rest on, run through the NGUI replacement.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AceUITests : Harness
{
    [Fact]
    public void AceSwitchShowsOnlyItsOwnCaseOfTheValue()
    {
        AceSwitch aceSwitch = null;
        AceCase open = null, wait = null, inner = null;
        Scene(() =>
        {
            aceSwitch = Scenes.Add<AceSwitch>("Switch");
            open = Scenes.Case(aceSwitch, "open");
            wait = Scenes.Case(aceSwitch, "3");
            inner = Scenes.Child<AceCase>(open, "Inner");
            Scenes.Set(inner, "_strCase", "3");
        });

        // The int 3 must select the case whose text is "3", so a number and its text form pick the
        // same case.
        aceSwitch.SetCase(3);
        Assert.Equal(new[] { false, true }, new[] { open.gameObject.activeSelf, wait.gameObject.activeSelf });
        aceSwitch.SetCase("open");
        Assert.Equal(new[] { true, false }, new[] { open.gameObject.activeSelf, wait.gameObject.activeSelf });
        // The nested case holds "3" too, yet it must stay active after SetCase("open"), so a
        // switch may only toggle its own cases and not those inside a case.
        Assert.True(inner.gameObject.activeSelf);
    }

    [Fact]
    public void AceExtNumberLabelCountsToItsNewNumberWithCommas()
    {
        AceExtNumberLabel number = null;
        Scene(() =>
        {
            Scenes.Add<AceUtil>("AceUtil");
            number = Scenes.Add<AceExtNumberLabel>("Number");
            Scenes.Set(number, "_prefix", "x");
        });
        number.duration = 1f;

        number.SetNewNumber(1500);
        // With a duration of 1 second, half a second in should give a value near half of 1500; the
        // range 600 to 900 leaves room for easing and frame steps around the linear 750.
        Frames(0.5f);
        int halfway = number.value;
        Frames(1f);

        Assert.InRange(halfway, 600, 900);
        // By 1.5 seconds the count has ended: the label shows the _prefix "x" and the number with
        // a thousands comma, and the component is expected to have disabled itself.
        Assert.Equal("x1,500", number.GetComponent<UILabel>().text);
        Assert.False(number.enabled);
    }

    [Fact]
    public void ChangersPickTheirLabelAndSpriteByIndex()
    {
        AceLabelChangerParser changer = null;
        AceSpriteChanger sprite = null;
        Scene(() =>
        {
            Scenes.Add<AceUtil>("AceUtil");
            Scenes.Add<DataParser>("DataParser");
            changer = Scenes.Add<AceLabelChangerParser>("Changer");
            Scenes.Set(changer, "_listId", new List<string> { "DISCONNECT_RESTART", "INVALID_SESSION" });
            sprite = Scenes.Add<AceSpriteChanger>("Sprite");
            sprite.Prefix = "rank_";
        });
        Frames(0.1f);
        UILabel label = changer.GetComponent<UILabel>();

        // SetLabel is zero-based: 1 picks the second id, INVALID_SESSION, and 2 is past the end of
        // the two-item list, which must leave the text empty.
        changer.SetLabel(1);
        Assert.Equal("Your session has expired. The game will close.", label.text);
        changer.SetLabel(2);
        Assert.Equal("", label.text);

        sprite.SetSprite("03");
        Assert.Equal("rank_03", sprite.GetComponent<UISprite>().spriteName);
        // With "99" and "03", the test expects the second name to be used, giving "rank_03" once
        // the prefix is added.
        sprite.SetDefaultSprite("99", "03");
        Assert.Equal("rank_03", sprite.GetComponent<UISprite>().spriteName);
        // A null name must hide the whole object rather than show an empty sprite.
        sprite.SetSprite(null);
        Assert.False(sprite.gameObject.activeSelf);
    }

    [Fact]
    public void TheCoverPageScrollKeepsAPagesWidgetsInOrderAndTakesNoPages()
    {
        AceCoverPageScroll scroll = null, empty = null;
        UITexture page = null;
        UIWidget name = null;
        Scene(() =>
        {
            scroll = Scenes.Add<AceCoverPageScroll>("Scroll");
            page = Scenes.Child<UITexture>(scroll, "Page");
            name = Scenes.Child<UIWidget>(page, "Name");
            empty = Scenes.Add<AceCoverPageScroll>("Empty");
        });
        page.depth = 5;
        name.depth = 6;
        empty.m_bLoop = true;

        scroll.Init();
        // Init on a scroll with no pages and m_bLoop set must not throw; the test has no other
        // check for it.
        empty.Init();
        Frames(0.1f);

        // The page starts at depth 5 and its child at 6, and the gap of 1 must survive Init, so
        // the page's widgets keep their order.
        Assert.Equal(1, name.depth - page.depth);
    }

    [Fact]
    public void AceTablePlacesEachActiveRowUnderThePreviousOne()
    {
        AceTable table = null;
        var rows = new List<AceTableRow>();
        Scene(() =>
        {
            table = Scenes.Add<AceTable>("Table");
            foreach (int height in new[] { 100, 40, 60 })
            {
                AceTableRow row = Scenes.Child<AceTableRow>(table, "Row" + height);
                Scenes.Set(row, "_offsetY", 10);
                UIWidget widget = row.gameObject.AddComponent<UIWidget>();
                widget.pivot = UIWidget.Pivot.Top;
                widget.height = height;
                rows.Add(row);
            }
        });
        // Trace with top pivots and _offsetY 10: row 100 stays at 200, row 40 goes to 200 - 100 -
        // 10 = 90, and row 60 goes to 90 - 40 - 10 = 40.
        rows[0].transform.localPosition = new Vector3(0, 200, 0);

        table.ResetPosition();

        Assert.Equal(new[] { 200f, 90f, 40f }, rows.ConvertAll(r => r.transform.localPosition.y));
    }
}
