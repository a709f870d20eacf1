using System;
using System.Linq;
using Newtonsoft.Json;
using UI;
using XPlugin.Data.Json;
using XPlugin.Security;
using XUI;

namespace GameClient
{
    /// <summary>The game page. After each cycle it saves the game, and ends it when no life is left.</summary>
    public class GameBoard : Singleton<GameBoard>
    {
        public Gird Gird;
        public Effect Effect;
        public Life Life;
        public int Score;
        public event Action gameOver;

        /// <summary>Shows the page over the menu and begins the game in data: cells, score, life.</summary>
        public static void Show(JObject data)
        {
            UIMod<ModMenu>.Ins.Push(Ins.gameObject);
            Ins.Score = (int)data["score"];
            Ins.Life.Value = (int)data["life"];
            Ins.Gird.BeginGame(data["cells"].ToObject<int[][]>());
        }

        protected override void Awake()
        {
            base.Awake();
            Gird.cycleEnd += OnCycleEnd;
        }

        private void OnCycleEnd(int cycle)
        {
            var cells = Gird.cells.Select(row => row.Select(cell => cell.Value));
            PlayerPrefsAES.SetString(Defines.Recover, JsonConvert.SerializeObject(new { cells, score = Score, life = Life.Value }));
            if (Life.Value == 0 && gameOver != null)
            {
                gameOver();
            }
        }
    }
}
