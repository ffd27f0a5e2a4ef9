/*
 * Checks the roster and each pet's menu as a user reaches them by typed lines: F2 shows the
 * roster, drags on its items scroll it or summon pets, a right-click opens a pet's menu for
 * choosing a skin or deleting, and F5 gathers every pet. It also checks that the roster is written
 * to character_data.json and that StartAgain, on the same data folder, rebuilds it. Each test
 * begins from PetTest's fresh start, so none depends on another.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = CharacterManager.CharacterState;

public class RosterTests : PetTest
{
    [Fact]
    public void F5BringsEveryPetToThePointerHeldByTheBall()
    {
        Summon();
        Summon(2, -600);
        PointAt(new Vector2(-3f, 2f));

        Do("key F5");

        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(State.Ball, StateOf(i));
            // Exact equality: the pet is expected on the pointer's world point itself, with no
            // offset.
            Assert.Equal(new Vector2(-3f, 2f), Position(i));
            var body = Skin(i).GetComponent<Rigidbody2D>();
            Assert.Equal(Vector2.zero, body.velocity);
            Assert.Equal(0f, body.angularVelocity);
            Assert.Equal(0f, body.rotation);
            Assert.Null(Skin(i).GetComponent<FixedJoint2D>());
        }
    }

    [Fact]
    public void F2ShowsAndHidesTheRosterWithEachPreviewPlayingOneOfItsAnimations()
    {
        Do("key F2");
        Assert.True(host.characterPanel.activeSelf);
        foreach (GameObject item in host.rosterItems)
        {
            var preview = item.GetComponent<SetRandomAnimation>().skeletonGraphic;
            string playing = preview.AnimationState.GetCurrent(0).Animation.Name;
            // The animation each preview plays must be one its own skeleton data has.
            Assert.NotNull(preview.Skeleton.Data.FindAnimation(playing));
        }

        Do("key F2");
        Assert.False(host.characterPanel.activeSelf);
    }

    [Fact]
    public void DraggingEachRosterItemLeftSummonsItsPetAtThePointerAndSavesTheRoster()
    {
        // size 0.7, typed between the two F1 presses, shows as the 0.7 scale checked below.
        Do("key F1", "size 0.7", "key F1", "key F2", "drag 1 -200 0", "drag 2 -600 0");

        Assert.Equal(new[] { "Momo", "Bori" }, new[] { Character(0).name, Character(1).name });
        for (int i = 0; i < 2; i++)
        {
            // Released at once, so the pull has ended; BallEnd only follows Ball.
            Assert.Equal(State.BallEnd, StateOf(i));
            // Each pet's z steps back by 0.1 in roster order: 0 for the first, -0.1 for the
            // second.
            Assert.Equal(-0.1f * i, Character(i).transform.localPosition.z, 4);
            Assert.Equal(0.7f, Skin(i).transform.localScale.y, 4);
        }
        // Item 2 starts at pixel (1770, 640). The joint's anchor lies 2 x size from the body and
        // stretches 0.5 x size from the pointer.
        Assert.InRange(Vector2.Distance(Position(1), new Vector2(2.1f, 1f)), 0f, 2.5f * 0.7f + 0.01f);
        Assert.Equal("{\"allCharacters\":[{\"characterId\":\"Momo\",\"skinId\":\"Basic\"},{\"characterId\":\"Bori\",\"skinId\":\"Basic\"}]}", SaveFile());
    }

    [Fact]
    public void ADragUpOrDownScrollsTheRosterAndOnlyALongDragLeftSummonsOnce()
    {
        Transform content = host.rosterItems[0].transform.parent;
        Do("key F2", "drag 1 0 -150");
        // Straight down 150 px moves the content by exactly -150.
        Assert.Equal(-150f, content.localPosition.y, 3);
        Do("drag 1 30 100");
        // A drag of 30 right and 100 up only scrolls: -150 + 100 = -50.
        Assert.Equal(-50f, content.localPosition.y, 3);

        Do("drag 1 -90 0");
        // 90 px left is not long enough to summon.
        Assert.Equal(0, Count);
        Do("drag 1 -700 0");
        Assert.Equal(1, Count);
    }

    [Fact]
    public void AddingAPetNoPrefabHasReturnsNullAndWarns()
    {
        GameObject added = null;
        string log = Console(() => added = CharacterRosterManager.instance.AddNewCharacter("Nobody"));

        Assert.Null(added);
        Assert.Contains("warning: Character prefab with name Nobody not found.", log);
        Assert.Equal(0, Count);
    }

    [Fact]
    public void RightClickOpensThePetsMenuAtThePointerAndALeftClickOutsideClosesIt()
    {
        Summon();
        GameObject panel = Character().contextMenuPanel;
        PointAt(Position());
        Do("press 1", "release 1");

        Assert.True(panel.activeSelf);
        Assert.Equal("Momo의 옷장", Character().skinDropdown.captionText.text);
        // Too near the bottom for the panel to hang below the pointer, so it is lifted by its height.
        Vector2 pointer = Input.mousePosition;
        Assert.Equal(pointer + new Vector2(0f, 160f), (Vector2)panel.transform.position);

        Do("press 0", "release 0");
        // A left click where the menu opened leaves it open.
        Assert.True(panel.activeSelf);
        // Pixel (100, 900) is world (-8.6, 3.6) by ToScreen's inverse, far from the pet and the
        // menu, so this click closes it.
        Do("mouse 100 900", "press 0", "release 0");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void RightClickOverAColliderWithNoParentStillOpensThePetsMenu()
    {
        Summon();
        // A trigger collider on its own root object at the pet's spot, so the click also hits a
        // collider with no parent.
        var box = new GameObject("Box").AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.transform.position = Position();
        PointAt(Position());

        string log = Console(() => Do("press 1", "release 1"));

        Assert.DoesNotContain("error", log);
        Assert.True(Character().contextMenuPanel.activeSelf);
    }

    [Fact]
    public void ChoosingASkinShowsItWhereTheOldOneWasAndSavesIt()
    {
        Summon();
        Vector2 where = Position();
        GameObject basic = Skin();
        PointAt(where);
        Do("press 1", "release 1", "skin Summer");

        Assert.Equal("Summer", Skin().name);
        Assert.False(basic.activeSelf);
        Assert.True(Skin().activeSelf);
        // The new skin takes the old one's position to within 0.01.
        Assert.InRange(Vector2.Distance(where, Position()), 0f, 0.01f);
        Assert.Equal(State.Idle, StateOf());
        // 0.4 with no size typed, against 0.7 after size 0.7 in the summon test.
        Assert.Equal(0.4f, Skin().transform.localScale.x, 4);
        Assert.Contains("\"skinId\":\"Summer\"", SaveFile());
    }

    [Fact]
    public void DeletingAPetRemovesItReordersTheOthersAndSaves()
    {
        Summon();
        Summon(2, -600);
        PointAt(Position(0));
        Do("press 1", "release 1", "delete");

        Assert.Equal(1, Count);
        Assert.Equal("Bori", Character().name);
        // Bori moves up to index 0, so its z goes from -0.1 to 0.
        Assert.Equal(0f, Character().transform.localPosition.z);
        Assert.Equal("{\"allCharacters\":[{\"characterId\":\"Bori\",\"skinId\":\"Basic\"}]}", SaveFile());
    }

    [Fact]
    public void ANewStartRestoresTheRosterWithItsSkinsAndNoPull()
    {
        Summon();
        Summon(2, -600);
        PointAt(Position(1));
        Do("press 1", "release 1", "skin Pajama");

        StartAgain();

        Assert.Equal(2, Count);
        Assert.Equal(new[] { "Momo:Basic", "Bori:Pajama" }, new[] { 0, 1 }.Select(i => Character(i).name + ":" + Skin(i).name));
        // Both Idle after the new start, not BallEnd as right after a summon: no pull carries
        // over.
        Assert.Equal(State.Idle, StateOf(0));
        Assert.Equal(State.Idle, StateOf(1));
    }

    [Fact]
    public void RestoringSkipsUnknownPetsFallsBackToTheFirstSkinAndWarnsWithoutAFile()
    {
        string log = Console(StartAgain);
        // Starting again with no save file warns and restores no pet.
        Assert.Contains("warning: 저장 파일이 존재하지 않습니다.", log);
        Assert.Equal(0, Count);

        // Nobody has no prefab and is skipped; Momo keeps Winter; Bori's unknown skin Lost falls
        // back to Basic, its first.
        File.WriteAllText(Path.Combine(dataFolder, "character_data.json"),
            "{\"allCharacters\":[{\"characterId\":\"Nobody\",\"skinId\":\"Basic\"},{\"characterId\":\"Momo\",\"skinId\":\"Winter\"},{\"characterId\":\"Bori\",\"skinId\":\"Lost\"}]}");
        StartAgain();

        Assert.Equal(new[] { "Momo:Winter", "Bori:Basic" }, new[] { 0, 1 }.Select(i => Character(i).name + ":" + Skin(i).name));
    }
}
