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
            Host.Frame();
            return (script, field);
        }

        [Fact]
        public void SavedNicknameFillsTheFieldAndEveryEditIsSaved()
        {
            PlayerPrefs.SetString("nickname", "Saved");
            var (nickname, field) = Field<EnterNickname>("NicknameField", "Typed");
            Assert.Equal("Saved", field.text);
            Assert.Equal("Saved", PhotonNetwork.NickName);

            field.text = "Edited";
            nickname.OnNicknameChanged();
            Assert.Equal("Edited", PlayerPrefs.GetString("nickname"));
            Assert.Equal("Edited", PhotonNetwork.NickName);
        }

        [Fact]
        public void WithoutSavedNicknameTheFieldTextIsUsed()
        {
            var (_, field) = Field<EnterNickname>("NicknameField", "Typed");
            Assert.Equal("Typed", field.text);
            Assert.Equal("Typed", PhotonNetwork.NickName);
        }

        [Fact]
        public void MapSizeDefaultsToSevenAndKeepsOnlyOddSizesFromThreeToTwentyNine()
        {
            var (mapSize, field) = Field<EnterMapSize>("MapSizeField", "");
            Assert.Equal("7", field.text);
            Assert.Equal("7", PlayerPrefs.GetString("mapSize"));

            field.text = "9";
            mapSize.OnMapSizeChanged();
            Assert.Equal("9", PlayerPrefs.GetString("mapSize"));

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
                    pages[i] = Builders.Obj(names[i], howToPlay.transform, active: i == 0);
                    howToPlay.Set(names[i], pages[i]);
                }
            });

            howToPlay.ShowSecondPage();
            howToPlay.ShowThirdPage();
            howToPlay.ShowFourthPage();
            howToPlay.ShowThirdPage();
            Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(pages, p => p.activeSelf));

            howToPlay.Hide();
            Assert.All(pages, p => Assert.False(p.activeSelf));
        }
    }
}
