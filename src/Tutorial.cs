/*
 * Runs a scripted tutorial on the game board. Awake builds a fixed board snapshot and hides the
 * overlay, and the Start coroutine shows the board from that snapshot and waits for the grid's
 * begin event. It then steps through fixed cell clicks: each step moves the QuadMask highlight and
 * the Finger, shows a localized tip, and waits on the shared flags _fingerClicked and _cycleEnd.
 * The IS_TUTORIAL preference decides whether stat events fire and which button appears at the end,
 * and the skip and back handlers update preferences and destroy the object.
 */
using System.Collections.Generic;
using GameClient;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using XPlugin.Audio;
using XUI;
using XPlugin.Data.Json;
using XPlugin.Security;
using XPlugin;

namespace UI
{
    public class Tutorial : Singleton<Tutorial>
    {
        public float waitTime = 1.5f;
        public Text BaseTip;
        public Button SkipButton;
        public Text TopTip;
        public GameObject Block;
        public QuadMask Mask;
        public Finger Finger;
        public GameObject Logo;
        public GameObject MaskPosition;
        private Rect lastRect;
        public GameObject TipFrame;
        public Button BackButton;
        /// <summary>
        /// Snapshot passed to GameBoard.Show, holding the keys cells, score and life.
        /// </summary>
        private JObject recoverData = new JObject();

        /// <summary>
        /// Board values for the tutorial. Start clicks fixed positions in row 2, so changing these
        /// values changes what those scripted clicks do.
        /// </summary>
        private int[][] cellsArray =
        {
            new[] {5, 1, 4, 3, 4},
            new[] {6, 6, 5, 3, 4},
            new[] {3, 1, 1, 2, 1},
            new[] {4, 5, 4, 6, 5},
            new[] {5, 1, 3, 2, 2}
        };
        /// <summary>
        /// Copies the jagged array row by row into a JArray of JArrays and adds a score of 0 and
        /// full life. Awake calls it so the snapshot is ready before Start shows the board.
        /// </summary>
        private void InitData()
        {
            JArray arr = new JArray();
            foreach (var row in cellsArray)
            {
                JArray rowArray = new JArray();
                arr.Add(rowArray);
                foreach (int number in row)
                {
                    rowArray.Add(number);
                }
            }
            recoverData.Add("cells", arr);
            recoverData.Add("score", 0);
            recoverData.Add("life", Life.Max);
        }
        
        /// <summary>
        /// base.Awake runs first so the singleton is set up before anything else. Block is left
        /// active while the other overlay parts start hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            InitData();
            TipFrame.GetComponent<Image>().enabled = false;
            BackButton.gameObject.SetActive(false);
            // SetMask and GetRect project points through this camera with WorldToScreenPoint.
            Mask.Camera = Camera.main;
            Finger.gameObject.SetActive(false);
            BaseTip.text = "";
            TopTip.text = "";
            SkipButton.gameObject.SetActive(false);
            Block.SetActive(true);
            Mask.gameObject.SetActive(false);
            Logo.SetActive(false);
        }

        public GameObject StartGameFirst;
        private IEnumerator Start()
        {
            bool gameBegin = false;
            // The stat event fires only while the tutorial has not yet been marked done.
            if (!PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL))
            {
                StatEvent.进入新手引导.Trigger();
            }
            GameBoard.Show(recoverData);
            // Removes the begin effect before the tutorial's own handler is added, so that effect
            // does not play here.
            GameBoard.Ins.Effect.Gird.afterBeginGame -=
                GameBoard.Ins.Effect.PlayBeginEffect;
            GameBoard.Ins.Gird.afterBeginGame += () =>
            {
                gameBegin = true;
            };

            // Polls once per frame until the afterBeginGame handler above sets the local flag.
            while (!gameBegin)
            {
               yield return null; 
            }

            // The handler is added only after the game has begun. It sets _cycleEnd, which
            // WaitForEndCycle consumes.
            GameBoard.Ins.Gird.cycleEnd += (index) =>
            {
                _cycleEnd = true;
            };

            Queue<int> dropQueue = GameBoard.Ins.Gird.dropQueue;
            dropQueue.Enqueue(4);
            dropQueue.Enqueue(3);
            dropQueue.Enqueue(3);
            dropQueue.Enqueue(3);
            SkipButton.gameObject.SetActive(true);
            Mask.gameObject.SetActive(true);
            Logo.SetActive(true);
            // Cancels the root scale on the mask. For example, a root scale of 0.5 gives the mask
            // a local scale of 2, so its world scale stays 1.
            Mask.transform.SetUniformLocalScale(1 / transform.root.localScale.x);
            yield return null;
            RectTransform maskRect = MaskPosition.GetComponent<RectTransform>();
            // Seeds lastRect with the MaskPosition area so the first SetMask animates from there.
            lastRect = GetRect(maskRect.rect.width, maskRect.rect.height, maskRect);
            Cell cell = GameBoard.Ins.Gird.cells[2][3];
            RectTransform rect = cell.GetComponent<RectTransform>();
            // Highlights a strip three cell-widths wide around cells[2][3]. With a cell width of
            // 100, halfSize.x is 150, so the corners lie at -150 and +150 from the cell's origin.
            yield return StartCoroutine(SetMask(rect.rect.width * 3, rect.rect.height, rect));
            Cell target = GameBoard.Ins.Gird.cells[2][4];
            BaseTip.gameObject.SetActive(true);
            Finger.gameObject.SetActive(true);
            Finger.MoveTo(target.transform.position);
            Finger.BlockSize = rect.sizeDelta;
            BaseTip.text =
                LocalizedUtil.ToLocalized("UI_TUTORIAL_START");
            yield return WaitForFingerClick();
            // The click on the finger is forwarded to the cell by calling OnClick directly.
            target.OnClick();
            target = GameBoard.Ins.Gird.cells[2][2];
            Finger.MoveTo(target.transform.position);
            BaseTip.text = LocalizedUtil.ToLocalized("UI_TUTORIAL_START_1");
            yield return WaitForFingerClick();
            target.OnClick();

            Finger.gameObject.SetActive(false);
            BaseTip.text = "";
            // Waits for the next cycleEnd. WaitForEndCycle clears the flag first, so an earlier
            // cycle does not count.
            yield return WaitForEndCycle();
            yield return StartCoroutine(SetMask(maskRect.rect.width, maskRect.rect.height, maskRect));
            Logo.SetActive(false);
            Finger.gameObject.SetActive(true);
            target = GameBoard.Ins.Gird.cells[2][1];
            Finger.MoveTo(target.transform.position);
            Logo.SetActive(false);
            TopTip.text =
                LocalizedUtil.ToLocalized("UI_TUTORIAL_START_2");
            yield return WaitForFingerClick();
            target.OnClick();

            TopTip.text =
                LocalizedUtil.ToLocalized("UI_TUTORIAL_START_3");
            Finger.MoveTo(GameBoard.Ins.Life.gameObject.transform.position);
            // Moves on after a click or after waitTime, whichever comes first.
            yield return WaitForFingerClickOrTime();

            target = GameBoard.Ins.Gird.cells[2][1];
            TopTip.text =
                LocalizedUtil.ToLocalized("UI_TUTORIAL_START_4");
            Finger.MoveTo(target.transform.position);
            yield return WaitForFingerClick();

            // This is the second scripted click on cells[2][1].
            target.OnClick();
            // The skip button is hidden before the final cycle runs.
            SkipButton.gameObject.SetActive(false);
            Logo.SetActive(false);
            BaseTip.text = "";
            TopTip.text = LocalizedUtil.ToLocalized("UI_TUTORIAL_START_5");
            Finger.FullScreen();
            yield return WaitForEndCycle();
            yield return new WaitForSeconds(waitTime);

            rect = GameBoard.Ins.Gird.cells[2][2].GetComponent<RectTransform>();
            
            // A zero width and height shrink the highlight to a point at the origin of
            // cells[2][2].
            yield return StartCoroutine(SetMask(0, 0,rect));
            TipFrame.GetComponent<Image>().enabled = true;
            // A first-time player gets StartGameFirst, and a returning player gets BackButton. In
            // this class only the skip and back handlers set the flag.
            if (!PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL))
            {
                StartGameFirst.SetActive(true);
            }
            else
            {
                BackButton.gameObject.SetActive(true);
            }
            SkipButton.gameObject.SetActive(false);
            Logo.SetActive(true);
            TopTip.text = "";
            BaseTip.text = LocalizedUtil.ToLocalized("UI_TUTORIAL_START_6");

        }

        public void OnSkipClick()
        {
            // Only a first-time skip is reported. After that the flag is set either way.
            if (!PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL))
            {
                StatEvent.跳过新手引导.Trigger();
            }

            PlayerPrefsAES.SetBool(Defines.IS_TUTORIAL, true);
            // Unity's Destroy takes effect at the end of the frame, so the lines after Close still
            // run.
            Close();
            PlayerPrefsAES.SetString(Defines.Recover, "");
            UIMod<ModMenu>.Ins.Back(true);
        }

        /// <summary>
        /// Both flags are set by events and cleared by the wait coroutines. WaitForFingerClick does
        /// not clear on entry, so a click made before it starts still counts.
        /// </summary>
        private bool _fingerClicked = false;
        private bool _cycleEnd = false;
        public void OnFingerClick()
        {
            _fingerClicked = true;
        }

        public void Close()
        {
            Destroy(gameObject);
        }

        public void OnBackClick()
        {
            Close();
            // The flag is read after Close. A returning player goes back to the menu and the
            // Recover preference is cleared. On a first pass, the handler only records completion
            // and sets the flag.
            if (PlayerPrefsAES.GetBool(Defines.IS_TUTORIAL))
            {
                UIMod<ModMenu>.Ins.Back(true);
                PlayerPrefsAES.SetString(Defines.Recover, "");
            }
            else
            {
                StatEvent.通过新手引导.Trigger();
                PlayerPrefsAES.SetBool(Defines.IS_TUTORIAL, true);
            }
        }
        public IEnumerator WaitForFingerClick()
        {
            while (!_fingerClicked)
            {
                yield return null;
            }
            _fingerClicked = false;
        }
        
        /// <summary>
        /// t adds up frame times. With the default 1.5 s at 60 fps, the loop ends after about 90
        /// frames unless a click arrives first.
        /// </summary>
        public IEnumerator WaitForFingerClickOrTime()
        {
            float t = 0;
            while (!_fingerClicked && t <= waitTime)
            {
                t += Time.deltaTime;
                yield return null;
            }
            _fingerClicked = false;
        }
        
        public IEnumerator WaitForEndCycle()
        {
            _cycleEnd = false;
            while (!_cycleEnd)
            {
                yield return null;
            }
            _cycleEnd = false;
        }

        /// <summary>
        /// Eases the mask from the last rectangle to the new screen rectangle over 0.2 s. t / time
        /// can pass 1 on the last frame, and Mathf.Lerp clamps it. lastRect stores the end
        /// rectangle, which becomes the start of the next animation.
        /// </summary>
        private IEnumerator SetMask(float width,float height, RectTransform rect)
        {
            Vector2 halfSize = new Vector2(width / 2, height / 2);
            // l is the screen position of the local lower-left corner and r that of the
            // upper-right. Their difference gives the rectangle's size in pixels.
            Vector3 l = Mask.Camera.WorldToScreenPoint(rect.TransformPoint(-halfSize));
            Vector3 r = Mask.Camera.WorldToScreenPoint(rect.TransformPoint(halfSize));
            
            float h = r.y - l.y;
            float w = r.x - l.x;
            Rect newRect = new Rect(l.x, l.y, w, h);
            
            float t = 0;
            float time = 0.2f;
            while (t < time)
            {
                t += Time.deltaTime;
                
                // Each frame, every edge of the rectangle is interpolated by the same fraction.
                Mask.Set(new Rect(
                    Mathf.Lerp(lastRect.x,newRect.x , t / time),
                    Mathf.Lerp(lastRect.y,newRect.y , t / time), 
                    Mathf.Lerp(lastRect.width,newRect.width , t / time),
                    Mathf.Lerp(lastRect.height,newRect.height , t / time)
                    ));
                yield return null;
            }

            lastRect = newRect;
        }

        /// <summary>
        /// Same corner-to-screen conversion as SetMask, with no animation. It seeds lastRect.
        /// </summary>
        private Rect GetRect(float width, float height, RectTransform rect)
        {
            Vector2 halfSize = new Vector2(width / 2, height / 2);
            Vector3 l = Mask.Camera.WorldToScreenPoint(rect.TransformPoint(-halfSize));
            Vector3 r = Mask.Camera.WorldToScreenPoint(rect.TransformPoint(halfSize));
            
            float h = r.y - l.y;
            float w = r.x - l.x;
            return new Rect(l.x, l.y, w, h);
        }
    }
}
