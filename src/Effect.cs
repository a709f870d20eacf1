using UnityEngine;

namespace GameClient
{
    /// <summary>Shows the begin effect when a game begins.</summary>
    public class Effect : MonoBehaviour
    {
        public Gird Gird;
        public GameObject BeginEffect;

        private void Awake() => Gird.afterBeginGame += PlayBeginEffect;

        public void PlayBeginEffect() => BeginEffect.SetActive(true);
    }
}
