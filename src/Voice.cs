/*
 * Plays sound effects for board events. Awake takes the shared SFX player and subscribes to the
 * grid's merge event and the board's game-over event. Merge clips are chosen by combo count.
 */
using GameClient;
using UnityEngine;
using XPlugin.Audio;

namespace UI
{
    public class Voice : MonoBehaviour
    {
        private AudioPlayer _sfxPlayer;
        public AudioClip[] mergeVoice;
        public string gameOverVoice = "Audio/gameover";
        public Gird Gird;
        public GameBoard GameBoard;

        private void Awake()
        {
            _sfxPlayer = Singleton<AudioManager>.Ins.SfxPlayer;
            Gird.afterMerge += playMergeVoice;
            GameBoard.gameOver += playGameOver;
        }

        void playGameOver()
        {
            _sfxPlayer.Play(gameOverVoice);
        }

        /// <summary>
        /// Combo 1 plays mergeVoice[0]. A combo beyond the array's length plays the last clip: with
        /// 5 clips, a combo of 7 plays mergeVoice[4].
        /// </summary>
        void playMergeVoice(int combo)
        {
            if (combo <= mergeVoice.Length)
            {
                _sfxPlayer.Play(mergeVoice[combo - 1]);
            }
            else
            {
                _sfxPlayer.Play(mergeVoice[mergeVoice.Length - 1]);
            }
        }
    }
}
