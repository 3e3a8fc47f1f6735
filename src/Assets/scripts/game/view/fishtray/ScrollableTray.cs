/*
 * Runs a horizontally scrolling, wrap-around tray of FishTrayIcon children. Start gathers the
 * icons, lays them out in a row and hides the tray. StartScrolling shows it, pops the icons in
 * with an elastic scale tween and subscribes to press events. While a press is held, Update turns
 * finger travel into a per-frame velocity, and after release that velocity decays by FlickDamp
 * each frame. Every frame the icons shift by the velocity, and RepositionChildren moves any icon
 * that passes a screen-edge anchor to the opposite end, so the row loops; StopScrolling gives
 * input back to FingerCam and deactivates the tray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.eltetro;
using UnityEngine;

namespace Assets.scripts.game.view.fishtray
{
    public class ScrollableTray : MonoBehaviour
    {
        /// <summary>
        /// Size of the BoxCollider added in Start, in local units; with its center at -Width/2 the
        /// collider spans x from -1600 to 0.
        /// </summary>
        private const float Width = 1600;
        private const float Height = 250;
        /// <summary>
        /// Gap between neighboring icons' edges, used both in the initial layout and when an icon
        /// wraps to the other end of the row.
        /// </summary>
        private const float ItemSpacing = 50;

        /// <summary>
        /// Multiplier from finger travel (in the 1024x768 reference space of
        /// GetCurrentTouchPosition) to tray travel; FittingMotionScale uses MotionScale16by9 near
        /// 16:9 and MotionScale otherwise.
        /// </summary>
        private const float MotionScale = 2f;
        private const float MotionScale16by9 = 2.7f;
        /// <summary>
        /// Fraction of the gap between target and current position covered in each dragging frame;
        /// at 1 the tray lands on the target in a single frame.
        /// </summary>
        private const float CameraEase = 1f;

        public List<FishTrayIcon> TrayIcons
        {
            get { return _trayIcons;}
        }

        /// <summary>
        /// Filled once in Start in GetComponentsInChildren order, which is also the left-to-right
        /// order PositionAllChilden uses.
        /// </summary>
        private readonly List<FishTrayIcon> _trayIcons = new List<FishTrayIcon>();

        /// <summary>
        /// Each coasting frame keeps 90% of the previous step, so a 20-unit step becomes 18, then
        /// 16.2, and so on.
        /// </summary>
        private const float FlickDamp = 0.9f;

        private bool _isDrag;
        /// <summary>
        /// Touch position, in reference units, where the current press began.
        /// </summary>
        private Vector2 _dragStart;
        /// <summary>
        /// _virtualPosition at the moment the press began; the drag target is measured from it.
        /// </summary>
        private Vector2 _dragStartPos;
        /// <summary>
        /// Step carried on after release; it is copied from _velocity while dragging and damped by
        /// FlickDamp afterwards.
        /// </summary>
        private Vector2 _residualVelocity;

        private Vector2 _velocity;
        /// <summary>
        /// Accumulated scroll offset; only its x part ever changes, although drag targets are
        /// computed as full 2D vectors.
        /// </summary>
        private Vector2 _virtualPosition = Vector2.zero;

        /// <summary>
        /// Anchors under the menu camera at the screen's bottom corners; icons whose world x
        /// crosses them get wrapped.
        /// </summary>
        private Transform _anchorBottomLeft;
        private Transform _anchorBottomRight;

        /// <summary>
        /// Told to ignore input while the tray is pressed, so the same touch does not also drive
        /// that camera.
        /// </summary>
        private FingerCam _fingerCam;

        private InputDetectable _inputDetectable;

        private FishTrayView _fishTrayView;
        /// <summary>
        /// Invoked from TouchUp when the finger moved less than 2 reference units on each axis
        /// since TouchDown.
        /// </summary>
        public Action onTap;

        /// <summary>
        /// Icons must already be children when this runs, because the list is filled only here, and
        /// each icon needs a Collider for PositionAllChilden. Ending with StopScrolling leaves the
        /// tray hidden, without listeners and with _doUpdate false.
        /// </summary>
        public void Start()
        {
            _fishTrayView = FindObjectOfType(typeof(FishTrayView)) as FishTrayView;

            var boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.center = new Vector3(-Width / 2, 0, 10);
            boxCollider.size = new Vector3(Width, Height, 1);

            _trayIcons.AddRange(gameObject.GetComponentsInChildren<FishTrayIcon>());

            var gobj = GameObject.Find("aquarium.camera");
            _fingerCam = gobj.GetComponent<FingerCam>();

            _anchorBottomLeft = GameMenuCamera.main.transform.Find("anchorBL").transform;
            _anchorBottomRight = GameMenuCamera.main.transform.Find("anchorBR").transform;
            _inputDetectable = gameObject.AddComponent<InputDetectable>();
            _inputDetectable.registerPressFromChildren = true;

            PositionAllChilden();

            StopScrolling();
        }



        /// <summary>
        /// _doUpdate is set first and cleared below if the row already fits, so a row that fits
        /// stays still but still gets the intro tween and the input listeners.
        /// </summary>
        public void StartScrolling()
        {
            _doUpdate = true;
            ResetScrolling();

            gameObject.SetActive(true);

            // Kills tweens left over from an earlier show, so they cannot overwrite the scale
            // reset.
            foreach (var child in _trayIcons)
            {
                child.gameObject.SetActive(true);
                Go.killAllTweensWithTarget(child.transform);
                child.transform.localScale = child.InitialScale;
            }

            // Lays the row out again from x=40, so an offset from a previous scroll does not carry
            // over.
            PositionAllChilden();

            // This works for iPad, and is a heuristic for where things will fit
            var rightMaxCutoff = 1320f;
            // Width over height; e.g. 2048x1536 gives 1.333 and 1136x640 gives 1.775, and each is
            // matched within 0.1 of the reference ratios below.
            var ratio = (float)Screen.width/(float)Screen.height;
            if (Mathf.Abs(ratio - 1.5f) < 0.1f)
            {
                // it's an IPAd
                rightMaxCutoff = 1580f;
            }
            else if (Mathf.Abs(ratio - 1.3333334f) < 0.1f)
            {
                // still an iPad
                rightMaxCutoff = 1320f;
            }
            else if (Mathf.Abs(ratio - 1.7777778f) < 0.1f)
            {
                // iPhone 5
                rightMaxCutoff = 2060f;
            }

            // If the rightmost icon's local x is below the cutoff, the row is taken to fit on
            // screen and scrolling stays off.
            if (GetRightMost().transform.localPosition.x < rightMaxCutoff)
            {
                _doUpdate = false;
            }

            // On screens near 16:9, a tray of exactly 9 icons also stays still, however wide it
            // is.
            if (IsWideScreen())
            {
                // disable motion if count is 9
                if (_trayIcons.Count() == 9)
                {
                    _doUpdate = false;
                }
            }

            Debug.Log("Rightmost point " + GetRightMost().transform.localPosition.x + " max " + rightMaxCutoff);
            Debug.Log(Screen.width + ", " + Screen.height + " : " + ratio);


            // Intro: each icon grows from zero to its InitialScale over 1 second with an elastic
            // ease.
            foreach (var child in _trayIcons)
            {
                child.transform.localScale = Vector3.zero;
                Go.addTween(new GoTween(child.transform, 1, new GoTweenConfig().scale(child.InitialScale).setEaseType(GoEaseType.ElasticOut)));
            }

            // These pair with the removals in StopScrolling and OnDestroy.
            _inputDetectable.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
            _inputDetectable.dispatcher.AddListener(InputEvent.UP, TouchUp);
            _inputDetectable.dispatcher.AddListener(InputEvent.RELEASE, TouchRelease);
            _inputDetectable.dispatcher.AddListener(InputEvent.CLICK, TouchClick);
        }



        /// <summary>
        /// Removes the same four handlers as StopScrolling, for when the tray is destroyed while
        /// still scrolling.
        /// </summary>
        public void OnDestroy()
        {
            _inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.UP, TouchUp);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.RELEASE, TouchRelease);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, TouchClick);
        }

        /// <summary>
        /// Also runs at the end of Start. It restores the icon scales, hands input back to
        /// FingerCam and deactivates the GameObject, which stops Update from being called.
        /// </summary>
        public void StopScrolling()
        {
            _doUpdate = false;
            ResetScrolling();
            _fingerCam.IgnoreInput = false;

            foreach (var child in _trayIcons)
            {
                Go.killAllTweensWithTarget(child.transform);
                child.transform.localScale = child.InitialScale;
            }

            gameObject.SetActive(false);

            _inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.UP, TouchUp);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.RELEASE, TouchRelease);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, TouchClick);
        }

        /// <summary>
        /// Clears drag and flick state only; _virtualPosition and the icon positions are left as
        /// they are.
        /// </summary>
        private void ResetScrolling()
        {
            _dragStart = Vector2.zero;
            _dragStartPos = Vector2.zero;
            _velocity = Vector2.zero;
            _residualVelocity = Vector2.zero;
            _isDrag = false;
        }

        /// <summary>
        /// Ends the drag without the tap check or the FishTrayView call that TouchUp makes; the
        /// residual velocity is kept, so the tray coasts on.
        /// </summary>
        private void TouchRelease()
        {
            _fingerCam.IgnoreInput = false;
            _isDrag = false;
        }

        /// <summary>
        /// Starts a drag: it blocks FingerCam and records where the press began in both touch and
        /// scroll space.
        /// </summary>
        public void TouchDown()
        {
            _fingerCam.IgnoreInput = true;
            _isDrag = true;
            _dragStart = GetCurrentTouchPosition();
            _dragStartPos = _virtualPosition;
            // Zeroing the flick makes a new press stop a coasting tray at once.
            _residualVelocity = Vector2.zero;
            _fishTrayView.ScrollableTrayTouchDown(this);
        }

        private void TouchClick()
        {
        }

        private void TouchUp()
        {
            _isDrag = false;

            // Offset from the press start: under 2 units on both axes counts as a tap, so a drift
            // of (1.5, -0.8) fires onTap and (3, 0) does not.
            var drag = _dragStart - GetCurrentTouchPosition();
            if (Mathf.Abs(drag.x) < 2 && Mathf.Abs(drag.y) < 2)
            {
                //there was no drag
                if (onTap != null)
                {
                    onTap.Invoke();
                }
            }

            _fishTrayView.ScrollableTrayTouchUp(this);
        }

        /// <summary>
        /// Picks the drag multiplier by aspect ratio: 2.7 within 0.1 of 16:9 and 2 for every other
        /// ratio.
        /// </summary>
        private static float FittingMotionScale
        {
            get
            {
                var ratio = (float)Screen.width/(float)Screen.height;

                if (Mathf.Abs(ratio - 1.5f) < 0.1f)
                {
                    // it's an IPAd
                    return MotionScale;
                }
                if (Mathf.Abs(ratio - 1.3333334f) < 0.1f)
                {
                    // still an iPad
                    return MotionScale;
                }
                if (Mathf.Abs(ratio - 1.7777778f) < 0.1f)
                {
                    // iPhone 5
                    return MotionScale16by9;
                }
                return MotionScale;
            }
        }

        /// <summary>
        /// Gates all motion in Update; StartScrolling sets it, and StopScrolling or a row that fits
        /// clears it.
        /// </summary>
        private bool _doUpdate = false;

        public void Update()
        {
            if (!_doUpdate)
            {
                return;
            }

            if (_isDrag)
            {
                // Called on every frame the drag lasts, not only once when it starts.
                _fishTrayView.ResetTrayShowStart();
                // input to velocity
                var curTouch = GetCurrentTouchPosition();
                var drag = curTouch - _dragStart;
                // Target position if the tray tracked the finger scaled by FittingMotionScale;
                // e.g. a 30-unit drag at scale 2 puts the target 60 units past _dragStartPos.
                var targetPos = _dragStartPos + (drag)*FittingMotionScale;
                // Velocity is the step needed this frame to reach the target; with CameraEase 1
                // the tray lands exactly on it.
                _velocity = (targetPos - _virtualPosition)*CameraEase;
                // Keeps the latest step, so the tray coasts at that speed after release.
                _residualVelocity = _velocity;
            }
            else
            {
                // Moves by the residual and then damps it for the next frame, so the speed falls
                // off geometrically toward zero.
                _velocity = _residualVelocity;
                _residualVelocity *= FlickDamp;
            }

            // Only x moves; the y part of the drag is dropped here.
            _virtualPosition += new Vector2(_velocity.x, 0);

            foreach (var child in _trayIcons)
            {
                    // Icons move in local space by the same step as _virtualPosition.
                    child.transform.localPosition += new Vector3(_velocity.x, 0, 0);
            }

            RepositionChildren();
        }

        /// <summary>
        /// Wraps icons so the row loops. Moving left, any icon whose world x is left of the left
        /// anchor plus GetOffset jumps past the current rightmost icon; moving right mirrors this
        /// against the right anchor. At zero velocity no icon is wrapped.
        /// </summary>
        private void RepositionChildren()
        {
            if (_velocity.x < 0)
            {
                // going left
                // left most's x coord is less than the left anchor, then slide right
                foreach (var child in _trayIcons)
                {
                    if (child.transform.position.x < _anchorBottomLeft.position.x + GetOffset())
                    {
                        // position it to the right most
                        var curMax = GetRightMost();
                        // E.g. rightmost at x=900 with HalfWidth 80, plus ItemSpacing 50 and this
                        // icon's HalfWidth 60, places it at 900+80+50+60 = 1090.
                        child.transform.localPosition = new Vector3(curMax.transform.localPosition.x + curMax.HalfWidth + ItemSpacing + child.HalfWidth, child.transform.localPosition.y, child.transform.localPosition.z);
                    }
                }
            }
            else if (_velocity.x > 0)
            {
                // going right
                // right most's x coord is greater than the right anchor, then slide left
                foreach (var child in _trayIcons)
                {
                    if (child.transform.position.x > _anchorBottomRight.position.x - GetOffset())
                    {
                        // position it to the left most
                        var cur = GetLeftMost();
                        // Mirror of the rightward case: the leftmost icon's x, minus its
                        // HalfWidth, ItemSpacing and this icon's HalfWidth.
                        child.transform.localPosition = new Vector3(cur.transform.localPosition.x - cur.HalfWidth - ItemSpacing - child.HalfWidth, child.transform.localPosition.y, child.transform.localPosition.z);
                    }
                }
            }
        }

        /// <summary>
        /// Inset from the anchors applied before an icon wraps: 100 world units near 16:9 and 0 for
        /// every other ratio, so on wide screens icons wrap while they are further inside the edge.
        /// </summary>
        private float GetOffset()
        {
            var ratio = (float)Screen.width / (float)Screen.height;

            if (Mathf.Abs(ratio - 1.5f) < 0.1f)
            {
                // it's an IPAd
                return 0;
            }
            if (Mathf.Abs(ratio - 1.3333334f) < 0.1f)
            {
                // still an iPad
                return 0;
            }
            if (Mathf.Abs(ratio - 1.7777778f) < 0.1f)
            {
                // iPhone 5
                return 100;
            }

            return 0;
        }

        /// <summary>
        /// True only within 0.1 of 16:9; ratios near 3:2 or 4:3, and all others, give false.
        /// </summary>
        private bool IsWideScreen()
        {
            var ratio = (float)Screen.width / (float)Screen.height;

            if (Mathf.Abs(ratio - 1.5f) < 0.1f)
            {
                // it's an IPAd
                return false;
            }
            if (Mathf.Abs(ratio - 1.3333334f) < 0.1f)
            {
                // still an iPad
                return false;
            }
            if (Mathf.Abs(ratio - 1.7777778f) < 0.1f)
            {
                // iPhone 5
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lays icons out left to right in list order from x=40 with ItemSpacing between collider
        /// edges, and sets y and z to 0; e.g. a first icon with extent 70 and a second with extent
        /// 60 put the second at 40+70+50+60 = 220. Index 0 is read unconditionally, so at least one
        /// icon is needed.
        /// </summary>
        private void PositionAllChilden()
        {
            _trayIcons[0].transform.localPosition = Vector3.right*40f;
            for (var i = 1; i < _trayIcons.Count; i++)
            {
                var prev = _trayIcons[i - 1].transform;
                _trayIcons[i].transform.localPosition = new Vector3(prev.localPosition.x + prev.GetComponent<Collider>().bounds.extents.x + ItemSpacing + _trayIcons[i].GetComponent<Collider>().bounds.extents.x, 0, 0);
            }
        }

        /// <summary>
        /// Linear scan for the greatest local x; on ties the earlier icon wins. Aggregate without a
        /// seed throws on an empty list.
        /// </summary>
        private FishTrayIcon GetRightMost()
        {
            return _trayIcons.Aggregate((curMax, child) => (curMax == null || child.transform.localPosition.x > curMax.transform.localPosition.x ? child : curMax));
        }

        /// <summary>
        /// Same scan as GetRightMost, for the smallest local x.
        /// </summary>
        private FishTrayIcon GetLeftMost()
        {
            return _trayIcons.Aggregate((curMin, child) => (curMin == null || child.transform.localPosition.x < curMin.transform.localPosition.x ? child : curMin));
        }

        /// <summary>
        /// Reads the mouse on every platform except the iPhone player, where it reads the first
        /// touch and falls back to (0,0) when there is no touch.
        /// </summary>
        public static Vector2 GetCurrentTouchPosition()
        {
            var curTouch = Vector2.zero;
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                curTouch = Input.mousePosition;
            }
            else if (Input.touchCount > 0)
            {
                curTouch = Input.touches[0].position;
            }

            // Scales to a 1024x768 reference space, so drag thresholds mean the same on any
            // resolution; e.g. x=1136 on a 1136-wide screen becomes 1024.
            curTouch.x = curTouch.x / Screen.width*1024;
            curTouch.y = curTouch.y / Screen.height*768;

            return curTouch;
        }
    }
}
