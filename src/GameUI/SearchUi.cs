/*
 * Drives the matchmaking screen shown before a race. When shown, it picks a title and a tip for
 * the game mode. It then lays out one preview character per active player and fills the slots one
 * by one with the local user's name and random names, growing a loading bar in step.
 * StartForSearching is the entry point: it stores the callback that the SetOtherPlayers coroutine
 * invokes once every slot is filled, so the callback fires later, not during the call. The players
 * list, the nameIndexes list and the bar width are shared between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GameUI
{
    public class SearchUi : UiPanelBase
    {
        /// <summary>
        /// Z distance in local units between neighbouring preview characters before the row is
        /// centred.
        /// </summary>
        public float spaceBetweenCharacters = 2.5f;
        public TextMeshProUGUI tipText;
        public Image loadingBar;
        /// <summary>
        /// Bar width read from the layout in Awake; every later bar width scales this by filled
        /// slots over active players.
        /// </summary>
        private float _loadingBarFullLength;
        
        public Image titleImage;
        public Sprite battleRoyaleTitle, classicModeTitle;

        /// <summary>
        /// Slot 0 is the local player and slots 1 onwards get random names. It must hold at least
        /// as many entries as GetActivePlayerCount returns, since slots are indexed up to that
        /// count.
        /// </summary>
        public List<SearchingPlayer> players = new List<SearchingPlayer>();

        public List<Sprite> characterTypeSprites;

        private readonly List<string> _tipsForBattleRoyaleMode = new List<string>()
        {
            "The last one is eliminated",
            "Tap to jump",
            "Double tap to jump higher"
        };
        
        private readonly List<string> _tipsForFixedLapMode = new List<string>()
        {
            "The race has 3 laps",
            "Tap to jump",
            "Double tap to jump higher"
        };
        
        private Action _searchFinished;

        /// <summary>
        /// Indexes into names already handed out in the current search; cleared at the start of
        /// each SetOtherPlayers run, so de-duplication covers one search at a time.
        /// </summary>
        private List<int> nameIndexes = new List<int>();

        private string[] names = new[]
        {
            "Des", "Troy", "Er", "Lol12", "KamToMe", "OMG",
            "Trelele", "Porvi", "Korti", "Posssssssss1", "20PR12PS", "qweasd",
            "Qryua", "llllls", "Kalsdm", "plaplanla", "AaAaaaAAa", "vverlo",
            "PPPR", "Asdasccccc", "10skasdm", "canyourise", "vertigo", "supertap",
            "dontgothere", "liker", "lover", "suicideking23", "_LOLbehind", "lolly",
            "2056", "rase", "folloutt2090", "reachthegate", "authentic", "swallow_black",
            "johnsnow", "khalesi", "open the gates", "run you fools", "follow me", "don’t push me",
            "can you push me", "MeH", "Jack-Johnson", "Dokimatobs", "Yurie_Komachow_201", "1984",
            "56aBnoKar", "SevillaKing", "RealMoscow", "Rofroot", "no problem", "fishenmock",
            "Poor_Follower", "isoco", "come with me", "HaHaHa!", "Join me", "Diceralkow",
            "M_epitar", "Moon_Sky", "PeopleOff", "Kill meeeee", "come onnnnnnn…", "see what you see",
            "oMg_clash", "1826_sogood", "Looper_king", "favorite", "iceCream", "LipStick",
            "Jully", "Jane28", "GirlsPower", "JohnyBoy", "Rose_00", "Lost :)",
            "Look at the _Mirror", "Sooooo Goood", "marietta", "maurice", "lilly", "samyra", 
            "sullivan", "suzie", "tryphena", "victoria", "wilson", "zebedee", 
            "billy", "elsey", "betsy", "betty", "diana", "daphie", "ford",
            "Triewen", "Braeron", "Kaliviel", "Ethalir", "Pema", "Gardolath", "Doani", "Kayrien", "Velatram",
            "absalom", "delphia", "adele", "adelphia", "alexander", "alex", "alexandra", "alexis", "lexi",
            "algernon", "algy", "armanda", "mandy", "audrey", "august", "rilly", "orilla", "aurilla", "riah",
            "barby", "barnabas", "beatrice", "delia", "jamie", "bennie", "birdie", "bertie", "bethena",
            "bob", "rob", "bobby", "bradford", "bryan", "calista", "candy", "carmellia", "mellia",
            "carol", "carrie", "carole", "cassandra", "caswell", "kathy", "lena", "trina", "cathleen",
            "cedric", "ricky", "celeste", "celinda", "cheryl", "sheryl", "chloe", "montgomery", "myrt",
            "mert", "deedee", "napoleon", "nappy", "leon", "newton", "nicholas", "nicodemus", "obadiah",
            "dyer", "octavia", "cyphorus", "osaforus", "orlando", "otis", "oswald", "pandora", "patrick",
            "polly", "paul", "paula", "pelegrine", "melly", "milly", "mellie", "persephone", "peter",
            "pete", "josephine", "pheriba", "philander", "pocahontas", "posthuma", "prudence", "ramona", "raymond",
            "reggie", "tobias", "bias", "toby", "trix", "walter", "wally", "walt", "winton", "yulan",
            "zachariah", "hopkins", "hopp", "hop", "george", "jorge", "dotha", "dennison", "danny", "charity", "alfred", "alfonse",
            "sandy", "anastasia", "angela", "archilles", "arie", "appoline", "arry", "bella", "asenath",
            "azariah", "bartholomew", "bart", "basil", "barney", "bernard", "bezaleel", "william", "robert",
            "bradford", "brady", "biddy", "bridgie", "calvin", "calpurnia", "candace", "cammie", "carolann",
            "cassie", "carole", "chat", "charlie", "addme", "chris", "tina", "christy", "corey",
            "coco", "cordy", "nelly", "cornelius", "niel", "corny", "swene", "ellie", "dorothea",
            "doda", "dora", "dotty", "dot", "ebenezer", "ebbie", "eben", "eduardo", "eddie",
            "edwina", "edwin", "eliphalel", "life", "nellie", "nell", "helen", "ellender", "ellswood", "elmira",
            "zeph", "webster", "vincent", "vanessa", "sigfrid"
        };

        void Start()
        {
        }

        private void Awake()
        {
            // Capture the designed width before collapsing the bar to zero, because every later
            // width is a fraction of it.
            _loadingBarFullLength = loadingBar.rectTransform.sizeDelta.x;
            loadingBar.rectTransform.sizeDelta = new Vector2(0f, loadingBar.rectTransform.sizeDelta.y);
        }

        public override void Show(bool value)
        {
            base.Show(value);
            // Hiding needs no setup; the title and tip are only refreshed when the panel appears.
            if (!value)
            {
                return;
            }

            if (GameManager.Instance.gameMode == GameManager.GameMode.battleRoyale)
            {
                titleImage.sprite = battleRoyaleTitle;
                // Random.Range with int arguments excludes the maximum, so this yields an index
                // from 0 to Count-1.
                tipText.text = _tipsForBattleRoyaleMode[Random.Range(0, _tipsForBattleRoyaleMode.Count)];
            }
            else
            {
                titleImage.sprite = classicModeTitle;
                tipText.text = _tipsForFixedLapMode[Random.Range(0, _tipsForFixedLapMode.Count)];
            }
        }
        
        public void StartForSearching(Action callback)
        {
            print("OnSearchStarted ui");
            // Activation must come first, because SetActivePlayerPositions only lays out objects
            // that are active in the hierarchy.
            SetSearchingPlayerCount();
            SetActivePlayerPositions();
            foreach (var searchingPlayer in players)
            {
                searchingPlayer.ResetPlayer();
            }
            // Stored before the coroutine starts, because SetOtherPlayers invokes it at its end.
            _searchFinished = callback;
            SetLocalPlayer();
            StartCoroutine(SetOtherPlayers());
        }
        
        private void SetSearchingPlayerCount()
        {
            var playerCount = GameManager.Instance.GetActivePlayerCount();
            for (int i = 0; i < playerCount; i++)
            {
                players[i].gameObject.SetActive(true);
            }

            // Slots beyond the player count are hidden, so slots left over from a larger earlier
            // match do not show.
            for (int i = playerCount; i < players.Count; i++)
            {
                players[i].gameObject.SetActive(false);
            }
        }
        
        private void SetActivePlayerPositions()
        {
            // activeInHierarchy also requires the parents to be active. At least one player must
            // be found, since the first and last entries are read below.
            var activePlayers = players.FindAll(p => p.gameObject.activeInHierarchy);
            for (var i = 0; i < activePlayers.Count; i++)
            {
                var newPos = new Vector3(activePlayers[i].transform.localPosition.x,
                    activePlayers[i].transform.localPosition.y, i * spaceBetweenCharacters);
                activePlayers[i].transform.localPosition = newPos;
            }
            // Half the first-to-last offset is subtracted from every character to centre the row.
            // With 4 players and spacing 2.5, z is 0, 2.5, 5 and 7.5; half the difference is 3.75,
            // giving -3.75, -1.25, 1.25 and 3.75. Because diff is a full vector, any x or y
            // difference between the first and last characters is halved and subtracted too.
            Vector3 diff = activePlayers[activePlayers.Count - 1].gameObject.transform.localPosition - activePlayers[0].gameObject.transform.localPosition;
            diff *= 0.5f;
            foreach (var activePlayer in activePlayers)
            {
                activePlayer.transform.localPosition -= diff;
            }
        }

        IEnumerator FakeSearching()
        {
            
            yield return new WaitForSeconds(2f);
            _searchFinished?.Invoke();
        }

        private void SetLocalPlayer()
        {
            var name = UiManagerNew.Instance.mainMenuUi.GetUserName();
            players[0].SetPlayer(name);
            // The local player counts as the first filled slot: with 4 active players and a
            // 400-wide bar, the bar starts at 100.
            loadingBar.rectTransform.sizeDelta = new Vector2(1f / GameManager.Instance.GetActivePlayerCount() * _loadingBarFullLength, loadingBar.rectTransform.sizeDelta.y);
        }
        
        private IEnumerator SetOtherPlayers()
        {
            // Waits until the end of the current frame, so the first random player appears only
            // after StartForSearching has returned.
            yield return new WaitForEndOfFrame();
            
            nameIndexes.Clear();
            var aiCount = GameManager.Instance.GetActivePlayerCount();
            // Slot 0 was filled by SetLocalPlayer, so the loop starts at 1 and fills count-1
            // slots.
            for (int i = 1; i < aiCount; i++)
            {
                var randomWait = Random.Range(0.3f, 0.5f);
                if (GameManager.Instance.DEVELOPMENT_MODE())
                {
                    randomWait = 0;
                }

                // currentSize and destSize are declared inside the loop, so each lambda captures
                // its own values. For slot i the target is (i+1)/count of the full width, and the
                // float cast avoids integer division. With 4 players and a width of 400, i=1 gives
                // 200 and i=3 gives 400.
                var currentSize = loadingBar.rectTransform.sizeDelta;
                var destSize = (float)(i + 1) / GameManager.Instance.GetActivePlayerCount() * _loadingBarFullLength;
                BasicCoroutineHandler.Instance.UpdateForSeconds(randomWait, (f) =>
                {
                    // f divided by randomWait is the lerp fraction. Mathf.Lerp clamps it to 0..1,
                    // so larger values hold the bar at destSize.
                    var val = Mathf.Lerp(currentSize.x, destSize, f / randomWait);
                    loadingBar.rectTransform.sizeDelta = new Vector2(val, currentSize.y);
                });
                // Waits as long as the bar tween before naming the slot, so each name appears as
                // its bar segment completes.
                yield return new WaitForSeconds(randomWait);
                var name = GetRandomName();
                players[i].SetPlayer(name);
            }

            if (GameManager.Instance.DEVELOPMENT_MODE())
            {
                yield return new WaitForSeconds(0f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
            // Invoked once per run, after a final pause of one second, or none in development
            // mode.
            _searchFinished?.Invoke();
        }

        /// <summary>
        /// Draws up to 10 random indexes and takes the first one not used in this search, recording
        /// it. If all 10 draws hit used indexes, the last drawn name is returned anyway and is not
        /// recorded. Uniqueness is by index, so a string listed twice in names can still appear
        /// twice.
        /// </summary>
        private string GetRandomName()
        {
            var index = 0;
            var tryLimit = 10;
            do
            {
                index = Random.Range(0, names.Length);
                if (!nameIndexes.Contains(index))
                {
                    nameIndexes.Add(index);
                    break;
                }

                tryLimit--;
            } while (tryLimit > 0);

            return names[index];
        }
    }
}
