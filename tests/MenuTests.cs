/*
 * Covers menu scripts that read and save PlayerPrefs through TMP input fields, plus the
 * how-to-play pager, the loading screen's credits and progress, a helper that clears a transform's
 * children, and the menu backdrop's generated tiles. Field builds an input field with starting
 * text, attaches the script under test, hands it the field under the given member name and runs
 * one frame. Each field test therefore starts after the script has applied what was saved.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : EngineTest
    {
        private static (T script, TMP_InputField field) Field<T>(string fieldName, string text) where T : MonoBehaviour
        {
            T script = null;
            TMP_InputField field = null;
            Host.Build(() =>
            {
                field = Builders.Obj("Field").Add<TMP_InputField>();
                field.text = text;
                script = Builders.Obj("Script").Add<T>().Set(fieldName, field);
            });
            // This frame lets the script's start-up code run, so callers see the field already
            // filled or replaced from prefs.
            Host.Frame();
            return (script, field);
        }

        [Fact]
        public void SavedNicknameFillsTheFieldAndEveryEditIsSaved()
        {
            // A saved nickname overrides the text typed in the field and is pushed to Photon as
            // well.
            PlayerPrefs.SetString("nickname", "Saved");
            var (nickname, field) = Field<EnterNickname>("NicknameField", "Typed");
            Assert.Equal("Saved", field.text);
            Assert.Equal("Saved", PhotonNetwork.NickName);

            field.text = "Edited";
            // Each edit is saved to the pref and to PhotonNetwork.NickName in the same call.
            nickname.OnNicknameChanged();
            Assert.Equal("Edited", PlayerPrefs.GetString("nickname"));
            Assert.Equal("Edited", PhotonNetwork.NickName);
        }

        [Fact]
        public void WithoutSavedNicknameTheFieldTextIsUsed()
        {
            // With no saved nickname, the typed text is kept and becomes the network nickname.
            var (_, field) = Field<EnterNickname>("NicknameField", "Typed");
            Assert.Equal("Typed", field.text);
            Assert.Equal("Typed", PhotonNetwork.NickName);
        }

        [Fact]
        public void MapSizeDefaultsToSevenAndKeepsOnlyOddSizesFromThreeToTwentyNine()
        {
            // An empty field falls back to 7 and stores that value.
            var (mapSize, field) = Field<EnterMapSize>("MapSizeField", "");
            Assert.Equal("7", field.text);
            Assert.Equal("7", PlayerPrefs.GetString("mapSize"));

            field.text = "9";
            mapSize.OnMapSizeChanged();
            Assert.Equal("9", PlayerPrefs.GetString("mapSize"));

            // Each value is rejected and the last valid 9 stays: 8 is even, 31 is above 29, "abc"
            // is not a number and 1 is below 3.
            foreach (string invalid in new[] { "8", "31", "abc", "1" })
            {
                field.text = invalid;
                mapSize.OnMapSizeChanged();
                Assert.Equal("9", PlayerPrefs.GetString("mapSize"));
            }
        }

        [Fact]
        public void HowToPlayShowsOnePageAtATimeAndHideHidesAll()
        {
            GameObject[] pages = new GameObject[4];
            HowToPlay howToPlay = null;
            Host.Build(() =>
            {
                howToPlay = Builders.Obj("HowToPlay").Add<HowToPlay>();
                string[] names = { "firstPage", "secondPage", "thirdPage", "fourthPage" };
                for (int i = 0; i < 4; i++)
                {
                    // Only the first page starts active.
                    pages[i] = Builders.Obj(names[i], howToPlay.transform, active: i == 0);
                    howToPlay.Set(names[i], pages[i]);
                }
            });

            // Each Show call hides the other pages, so after second, third, fourth and back to
            // third, only the third is active.
            howToPlay.ShowSecondPage();
            howToPlay.ShowThirdPage();
            howToPlay.ShowFourthPage();
            howToPlay.ShowThirdPage();
            Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(pages, p => p.activeSelf));

            howToPlay.Hide();
            Assert.All(pages, p => Assert.False(p.activeSelf));
        }
    
        [Fact]
        public void LoadingScreenShowsTheNineCreditsInTurnThenLoadsTheMainMenu()
        {
            Host.LoadScene("Loadscreen");
            var loading = Object.FindObjectOfType<LoadscreenManager>();
            // The list starts with a blank entry, so a caption is recorded only when it differs
            // from the previous one, and the expected sequence begins with "".
            var captions = new List<string> { "" };
            var percents = new List<string>();
            // The loop ends when the scene changes or after six seconds of game time, so a stuck
            // loading screen fails instead of hanging.
            while (Host.ActiveScene == "Loadscreen" && Time.time < 6)
            {
                Host.Frame();
                if (captions.LastOrDefault() != loading.pictureText.text) captions.Add(loading.pictureText.text);
                percents.Add(loading.loadingText.text);
                // The credits never show more than one picture at a time.
                Assert.True(loading.pictureObj.GetComponentsInChildren<UnityEngine.UI.Image>().Length <= 1);
            }

            Assert.Equal(new[] { "", "CSE Department", "Unity Engine", "Lantern Grove Studio", "OSU", "Avery", "Blake", "Casey", "Devon", "Emery" }, captions);
            Assert.Contains("Load: 50%", percents);
            Assert.Equal("Load: 100%", percents.Last());
            // The fill must equal 1 to two decimal places.
            Assert.Equal(1f, loading.progressBar.fillAmount, 2);
            Assert.False(loading.sound.isPlaying);
            Assert.Equal("MainMenu", Host.ActiveScene);
        }

        [Fact]
        public void DestroyingChildrenAtOnceLeavesNone()
        {
            Transform content = Builders.Obj("Content").transform;
            for (int i = 0; i < 3; i++) Builders.Obj("Row", content);
            // Passing true removes the children at once, so childCount is zero without stepping a
            // frame.
            content.DestroyChildren(true);
            Assert.Equal(0, content.childCount);
        }

        [Fact]
        public void MenuBackdropLaysFloorTilesAndWallsAroundItself()
        {
            Host.LoadScene("MainMenu");
            Host.Frame();
            Transform environment = GameObject.Find("Environment").transform;
            var floors = environment.Cast<Transform>().Where(t => t.name == "IceFloor(Clone)").ToList();
            var walls = environment.Cast<Transform>().Where(t => t.name == "IceWall(Clone)").ToList();

            // The floor is 18 by 25 tiles, and its corners fit an 8-unit step: (116 + 20) / 17 = 8
            // along x and (32 + 160) / 24 = 8 along z.
            Assert.Equal(18 * 25, floors.Count);
            Assert.Equal(new Vector3(-20, 0, -160), floors[0].localPosition);
            Assert.Equal(new Vector3(116, 0, 32), floors.Last().localPosition);
            // There are seventeen walls; the first stands on the far z edge, turned 90 degrees
            // about y.
            Assert.Equal(5 + 2 * 6, walls.Count);
            Assert.Equal(new Vector3(-20, 0, 40), walls[0].localPosition);
            Assert.Equal(90f, walls[0].localRotation.eulerAngles.y, 3);
            Assert.Contains(walls, w => w.localPosition == new Vector3(110, 0, -160));
        }
    }
}
