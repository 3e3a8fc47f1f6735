/*
 * Pans a Unity camera by mouse or touch drag over the aquarium background, with flick momentum,
 * edge scrolling while something is being dragged, and elastic limits that slow the camera near
 * bounds and pull it back after release. OnEnable hooks press and release events that set
 * _touchdown. Each Update reads the pointer, compares _touchdown with the previous frame's value
 * to tell a drag start, a held drag and a release apart, then damps the motion and translates the
 * camera. Update leaves the camera alone while a follow target is set (LateUpdate tracks it then),
 * while a GoKit tween targets the transform, or while a forced move runs. Awake must run first,
 * because it sets the bounds every frame relies on.
 */
using System;
using System.Collections;
using Assets.scripts.core.utils;
using Assets.scripts.entities;
using Assets.scripts.entities.component;
using Assets.scripts.game.service;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.framework.api;

namespace com.eltetro
{
    public class FingerCam : MonoBehaviour
    {
        /// <summary>
        /// Distance past a bound over which damping falls from 1 to 0. It also serves as the circle
        /// radius and as the vertical scale for two aspect ratios.
        /// </summary>
        private const float CameraBorderFreedom = 500;
        private const float CamFreedomCollider = 300;
        private const float CameraEase = 0.3421978f;
        /// <summary>
        /// Residual velocity is multiplied by this once per coasting frame, so 10 becomes 9.5, then
        /// 9.025.
        /// </summary>
        private const float FlickDamp = 0.950f;
        private const float MotionScale = 5;

        /// <summary>
        /// Starts with an empty delegate, so the CurrentZone setter can invoke it without a null
        /// check.
        /// </summary>
        public event Action OnZoneChanged = () => { };
        public bool IgnoreInput { get; set; }
        public GameObject DragSubmarine { get; set; }
        public GameObject DragTrayItem { get; set; }

        public Transform FollowTarget { get; set; }

		private TriggerInputWave inputWave;			
        bool _controlled = false;
        private Vector2 _targetPos;
        private float _cameraMinY;
        private float _cameraMaxY;
        private float _cameraMinX;
        private float _cameraMaxX;
        private Vector2 _dragStartPos;
        private Vector2 _dragStartCamPos;
        private Vector2 _dragDelta = Vector2.zero;
        private bool _touchdown = false;
        private bool _prevtouchstate = false;
        private Vector2 _touchPos;
        /// <summary>
        /// Velocity carried between frames. During a drag it holds the last drag step, and after
        /// release it is the flick that decays.
        /// </summary>
        private Vector2 _residualVelocity;
        private SchoolManager _schoolManager;
        private Camera _camera;
        private InputDetectable _inputDetectable;
        private GameObject _aquariumbg;
        private bool _hasDragStart;
        private BoxCollider[] _avoidBoxes;
        /// <summary>
        /// Used only to project a dragged tray item to the screen.
        /// </summary>
        private Camera _menuCamera;		
        private Vector3 _dampVelocity = Vector3.zero;
        private FactsZone _currentZone = FactsZone.Default;
        private Option<int> fingerID;
        private float controlledTime;

        public void Awake()
        {
            IgnoreInput = false;
            // Picks the bounds set whose aspect ratio lies within 0.1 of the screen's. The 3:2,
            // 4:3 and 16:9 checks cannot overlap, because their ratios are at least 0.16 apart.
            // 1920x1080 gives 1.778 and takes the 16:9 set, while any other ratio keeps
            // CameraBounds.
            var bounds = Boundaries.Instance.CameraBounds;
            var ratio = (float)Screen.width / (float)Screen.height;
            if (Mathf.Abs(ratio - 3 / 2f) < 0.1f)
            {
                bounds = Boundaries.Instance.CameraBounds3to2;
            }
            else if (Mathf.Abs(ratio - 4 / 3f) < 0.1f)
            {
                bounds = Boundaries.Instance.CameraBounds;
            }
            else if (Mathf.Abs(ratio - 16 / 9f) < 0.1f)
            {
                bounds = Boundaries.Instance.CameraBounds16to9;
            }
            _cameraMinX = bounds.MinX;
            _cameraMaxX = bounds.MaxX;
            _cameraMinY = bounds.MinY;
            _cameraMaxY = bounds.MaxY;
            // Both objects must exist in the scene by these names. Otherwise Find returns null and
            // the chained call throws.
            _avoidBoxes = GameObject.Find("avoidlayer").GetComponentsInChildren<BoxCollider>();
            _menuCamera = GameObject.Find("menu.mainCamera").GetComponent<Camera>();
        }

        public void OnEnable()
        {
			// A TriggerInputWave must exist in the scene, because Clicked calls it on every press.
			inputWave = FindObjectOfType(typeof(TriggerInputWave)) as TriggerInputWave;
            _prevtouchstate = false;
            _schoolManager = GameObject.Find("aquarium.view").GetComponent<aquariumController>().SchoolManager;
            _camera = GetComponent<Camera>();
            // detect input
            _aquariumbg = GameObject.Find("aquarium.bg");
            _inputDetectable = _aquariumbg.GetComponent<InputDetectable>();
            // Adds the detector when the background lacks one, so the listeners below always have
            // a dispatcher.
            if (_inputDetectable == null)
            {
                _inputDetectable = _aquariumbg.AddComponent<InputDetectable>();
            }
            _inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
            _inputDetectable.dispatcher.AddListener(InputEvent.RELEASE, Release);            
        }

        /// <summary>
        /// Removes the same handlers OnEnable added, so repeated enable and disable cycles do not
        /// stack listeners.
        /// </summary>
        public void OnDisable()
        {
            _inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.RELEASE, Release);            
        }

        private void Clicked(IEvent evt)
        {
			inputWave.Wave();	
            _touchdown = true;
        }

        private void Release(IEvent evt)
        {
            _touchdown = false;
        }

        public FactsZone CurrentZone
        {
            get { return _currentZone; }
            // Update assigns this every frame, so the equality check makes OnZoneChanged fire once
            // per transition instead of once per frame.
            set
            {
                if (value == _currentZone)
                {
                    return;
                }
                _currentZone = value;
                OnZoneChanged();
            }
        }

        /// <summary>
        /// Returns the first zone, in dictionary enumeration order, whose rectangle contains the
        /// camera's x and y. It compares no distances and falls back to Default when no rectangle
        /// contains the point.
        /// </summary>
        public FactsZone GetNearestZone()
        {
            var zonePos = new Vector2(transform.position.x, transform.position.y);
            foreach (var zone in FactsZones.Instance.ZoneToBounds)
            {
                if (zone.Value.IsPointInRectangle(zonePos))
                {
                    return zone.Key;
                }
            }
            return FactsZone.Default;
        }

        /// <summary>
        /// Tweens the camera to the target over the duration and keeps its z. Update skips all
        /// manual motion while this tween exists.
        /// </summary>
        public void MoveToTarget(Vector2 target, float duration)
        {
            PositionTweenProperty property = new PositionTweenProperty(
                new Vector3(target.x, target.y, GetComponent<Camera>().transform.position.z));
            GoTweenConfig go = new GoTweenConfig();
            go.easeType = GoEaseType.QuintInOut;
            go.addTweenProperty(property);
            GoTween t = new GoTween(GetComponent<Camera>().transform, duration, go);
            Go.addTween(t);
        }

        private void MoveToFollowTarget()
        {			
			var dist = Vector2.Distance(transform.position, FollowTarget.position);
			// The smoothing time shrinks as the distance grows, so far targets are caught quickly.
			// A distance of 700 gives 0.1 s and a distance of 35 gives 2 s.
			var damp = 70f/dist;
            Vector3 pos = Vector3.SmoothDamp(transform.position, FollowTarget.position, ref _dampVelocity, damp);
            // Only x is clamped to the camera bounds. Y follows the target freely and z is kept.
            transform.position = new Vector3(Mathf.Clamp(pos.x,_cameraMinX,_cameraMaxX), pos.y, transform.position.z);			
		}

        public void LateUpdate()
        {
            // Track the follow target if one is set
            if (FollowTarget != null)
            {
                // Update returns early whenever FollowTarget is set, so this is the only code
                // moving the camera in that state.
                MoveToFollowTarget();
                return;
            }
        }

        public bool Controlled
        {
            get { return _controlled; }
            set
            {
                _controlled = value;
                // Dropping control clears leftover momentum so no stale flick resumes.
                // SwitchToViewPos writes the field directly and bypasses this reset.
                if (!_controlled)
                {
                    _residualVelocity = Vector2.zero;
                }
            }
        }

        public void Update()
        {
            CurrentZone = GetNearestZone();
            if (FollowTarget != null)
            {
                return;
            }
            if (Go.tweensWithTarget(GetComponent<Camera>().transform).Count > 0)
            {
                return;
            }
            if (_controlled)
            {
                // Touch state and momentum are cleared on each controlled frame, so a press during
                // a forced move cannot start a drag afterwards.
                _touchdown = false;
                fingerID = null;
                _residualVelocity = Vector2.zero;
                return;
            }
            // Rescales pixels to a fixed reference size for the matched aspect ratio. At 1920 px
            // wide in 16:9, x = 960 becomes 500. Unmatched ratios stay in raw pixels.
            _touchPos = Input.mousePosition;
            var ratio = (float)Screen.width / (float)Screen.height;
            if (Mathf.Abs(ratio - 3 / 2f) < 0.1f)
            {
                _touchPos.x = _touchPos.x / Screen.width * 800;
                _touchPos.y = _touchPos.y / Screen.height * CameraBorderFreedom;
            }
            else if (Mathf.Abs(ratio - 4 / 3f) < 0.1f)
            {
                _touchPos.x = _touchPos.x / Screen.width * 1024;
                _touchPos.y = _touchPos.y / Screen.height * 768;
            }
            else if (Mathf.Abs(ratio - 16 / 9f) < 0.1f)
            {
                _touchPos.x = _touchPos.x / Screen.width * 1000;
                _touchPos.y = _touchPos.y / Screen.height * CameraBorderFreedom;
            }

            var velocity = Vector2.zero;

            // While input is ignored or a tray item, submarine or school leader is dragged, the
            // camera moves only by edge scrolling.
            bool screendrag = IgnoreInput;
            if (DragTrayItem != null || DragSubmarine != null || _schoolManager.CurrentControlledLeader != null)
            {
                screendrag = true;
            }
            if (screendrag)
            {
                var screenOffsetMotion = DragOnScreenBorder();
                // Eases momentum toward the edge-scroll speed. With residual 0 and edge speed 20,
                // the first frame gives about 6.84.
                _residualVelocity += (screenOffsetMotion - _residualVelocity) * CameraEase;
                // Forgetting the touch state means a fresh press is needed before a finger drag
                // can start once the item drag ends.
                _prevtouchstate = false;
                _touchdown = false;
            }
            // Press edge: record where the finger and camera started. Momentum is cleared so the
            // old flick stops.
            if (!screendrag && !_prevtouchstate && _touchdown)
            {
                _dragStartPos = _touchPos;
                _dragStartCamPos = transform.position;
                _dragDelta = Vector2.zero;
                _residualVelocity = Vector2.zero;
                _hasDragStart = true;
                _isClicked = 1;
            }
            else if (!screendrag && _prevtouchstate && _touchdown && _hasDragStart)
            {
                // The target is the start camera position minus five times the finger offset, so
                // the view follows the finger. Each frame covers 0.342 of the remaining gap, and
                // that step becomes the flick momentum on release.
                _dragDelta = _touchPos - _dragStartPos;
                _targetPos = _dragStartCamPos - _dragDelta * MotionScale;
                velocity = (_targetPos - new Vector2(transform.position.x, transform.position.y)) * CameraEase;
                _residualVelocity = velocity;
            }
            else if ((!_prevtouchstate && !_touchdown))
            {
                _isClicked = -1;
                velocity = _residualVelocity;
                _residualVelocity *= FlickDamp;
                _hasDragStart = false;
            }
            Vector3 mot = new Vector3(velocity.x, velocity.y, 0);

            Vector3 p1 = Vector3.zero;
            Vector3 p2 = Vector3.zero;

            // Fixed world-space limits: a horizontal segment at y = -756 from x = -7000 to 4150, a
            // vertical line at x = 4350 from y = -956 down to -15000, and a circle of radius 500
            // centred at (3850, -1256). The debug calls draw them in the Scene view.
            float optionalShift = 2300f;
            p1.x = -7000 ;
            p1.y = -756;
            p2.x = 2050 + optionalShift - CameraBorderFreedom + CamFreedomCollider;
            p2.y = -756;

            Vector3 p3 = Vector3.zero;
            Vector3 p4 = Vector3.zero;
            p3.x = 2050 + optionalShift;
            p3.y = -956;

            p4.x = 2050 + optionalShift;
            p4.y = -15000;

            var circlepos = new Vector3(1050 + optionalShift + CameraBorderFreedom, -1256, 0);
            Debug.DrawLine(p1, p2, Color.yellow);
            Debug.DrawLine(p3, p4, Color.green);
            Debug.DrawRay(circlepos, Vector3.right * CameraBorderFreedom, Color.magenta);

            float dampcircle = GetDampenForCircle(transform.position + mot, circlepos, CameraBorderFreedom, p3.y, p2.x);
            Vector3 motionDamp = new Vector3(1f, 1f, 0);

            // Each axis starts at 1, and every limit subtracts its shortfall. Probes sample the
            // position one unit ahead along the motion.
            motionDamp.x -= (1f - GetDampForMaxMinBounds(
                        (mot.normalized + transform.position).x, mot.x, _cameraMinX, _cameraMaxX));
            motionDamp.y -= (1f - GetDampForMaxMinBounds(
                        (mot.normalized + transform.position).y, mot.y, _cameraMinY, _cameraMaxY));
            // The segment limit applies only when moving down, and the vertical line only when
            // moving left.
            if (mot.y < 0)
            {
                motionDamp.y -= (1f - GetDampForSpecialBoundsX(transform.position + mot.normalized, p1.x, p2.x, p2.y));
            }
            if (mot.x < 0)
            {
                motionDamp.x -= (1f - GetDampForSpecialBoundsY(transform.position + mot.normalized, p4.y, p3.y, p4.x));
            }
            motionDamp.y += dampcircle;
            // because it is not used anymore
            motionDamp.y -= dampcircle;
            // Clamping lets several overlapping limits stop an axis completely without reversing
            // it.
            motionDamp.x = Mathf.Clamp(motionDamp.x, 0f, 1f);
            motionDamp.y = Mathf.Clamp(motionDamp.y, 0f, 1f);
            mot.x = mot.x * motionDamp.x;
            mot.y = mot.y * motionDamp.y;
            // Momentum is scaled too, so coasting does not keep pressing into a limit on later
            // frames.
            _residualVelocity.x = _residualVelocity.x * motionDamp.x;
            _residualVelocity.y = _residualVelocity.y * motionDamp.y;

            // Pull-back runs only after release, once _isClicked is -1, so a held drag can stretch
            // past bounds without being fought.
            if (_isClicked <= 0)
            {
                var backvector2 = Vector3.zero;
                var dirInCircle = GetDirForCircle(transform.position + mot, circlepos, CameraBorderFreedom,
                    p3.y,
                    p2.x);
                // The push-back toward the interior peaks at 25 units and grows with depth. For
                // example, 250 past the maximum x gives a damp of 0.5 and adds -12.5.
                mot.x += GetDirectionOutOfBounds(transform.position.x, _cameraMinX, _cameraMaxX) * CameraBorderFreedom * 0.05f * (1f - GetDampForMaxMinBounds(
                        (mot.normalized + transform.position).x, mot.x, _cameraMinX, _cameraMaxX));
                mot.y += GetDirectionOutOfBounds(transform.position.y, _cameraMinY, _cameraMaxY) * CameraBorderFreedom * 0.05f * (1f - GetDampForMaxMinBounds(
                        (mot.normalized + transform.position).y, mot.y, _cameraMinY, _cameraMaxY));

                // Below the segment the camera is pushed up by 25 × depth / 125, so 50 units below
                // adds 10. Depths past 125 push harder, because that damp is not clamped here.
                backvector2.y += 25f * (1f - GetDampForSpecialBoundsX(transform.position + mot.normalized, p1.x, p2.x, p2.y));
                backvector2.x += 25f * (1f - GetDampForSpecialBoundsY(transform.position + mot.normalized, p4.y, p3.y, p4.x));
                mot.x += backvector2.x;
                mot.y += backvector2.y;

                // Inside the circle the camera is pushed radially outward at 25 units.
                mot.x += dirInCircle.x * CameraBorderFreedom * 0.05f;
                mot.y += dirInCircle.y * CameraBorderFreedom * 0.05f;
            }

            Debug.DrawRay(transform.position + mot, Vector3.up, Color.white, 100);
            // Scaled by smoothed frame time × 50, so at 50 fps one unit of motion moves the camera
            // one unit per frame.
            transform.Translate(mot * Time.smoothDeltaTime * 50f);
            // Saved for next frame's press and release edge detection.
            _prevtouchstate = _touchdown;
        }

        public void ForceMoveTo(Vector3 pos, Vector2 velocity, float duration)
        {
            // Ignored while already controlled, so overlapping requests cannot start a second
            // coroutine.
            if (!_controlled)
            {
                _controlled = true;
                StartCoroutine(SwitchToViewPos(pos, velocity, duration));
            }
        }

        public IEnumerator SwitchToViewPos(Vector3 pos, Vector2 velocity, float duration)
        {
            controlledTime = Time.time + duration;
            _controlled = true;
            // Jumps to pos at once, then drifts along the velocity direction at 50 × its magnitude
            // per second until the deadline.
            transform.position = pos;

            while (controlledTime > Time.time)
            {
                var mot = new Vector3(velocity.x, velocity.y, 0);
                Vector3 _dir = mot.normalized;
                transform.position += _dir * Time.smoothDeltaTime * velocity.magnitude * 50;
                yield return new WaitForEndOfFrame();
            }
            // Update zeroed input state on every controlled frame, so normal handling resumes
            // cleanly here.
            _controlled = false;
        }

        private Vector2 DragOnScreenBorder()
        {
            // define screen margin for edge scrolling
            const float baseMargin = 0.4f;

            float _marginLeft, _marginRight, _marginTop, _marginBottom;
            _marginLeft = _marginRight = _marginTop = _marginBottom = baseMargin;

            float camspeed = 25;
            Vector3 vectorInSceneSpace;
            // Checks run in priority order: leader, then submarine, then tray item. Each sets its
            // own screen margins and speed, and the tray item keeps the 0.4 top margin.
            if (_schoolManager.CurrentControlledLeader != null)
            {
                vectorInSceneSpace = _camera.WorldToScreenPoint(_schoolManager.CurrentControlledLeader.transform.position);
                float margin = 0.45f;
                _marginTop = _marginLeft = _marginRight = _marginBottom = margin;
                camspeed = 60;
            }
            else if (DragSubmarine != null)
            {
                vectorInSceneSpace = _camera.WorldToScreenPoint(DragSubmarine.transform.position);
                float margin = 0.5f;
                _marginTop = _marginLeft = _marginRight = _marginBottom = margin;
                camspeed = 80;
            }
            else if (DragTrayItem != null) // menu mode
            {
                vectorInSceneSpace = _menuCamera.WorldToScreenPoint(DragTrayItem.transform.position);
                _marginBottom = 0.1f;
                _marginLeft = _marginRight = 0.1f;
            }
            else
            {
                return Vector2.zero;
            }

            // The position is normalised to 0..1 of the screen.
            Vector2 relative = new Vector2(vectorInSceneSpace.x / Screen.width,
                vectorInSceneSpace.y / Screen.height);
            float velocityX = 0;
            float velocityY = 0;

            // pan right
            if (relative.x > 1 - _marginRight)
            {
                // Speed ramps linearly from 0 at the margin's inner edge to camspeed at the screen
                // edge. With margin 0.4 and x = 0.9, this gives 0.75 × 25 = 18.75.
                velocityX = (1f - (1f - relative.x) / _marginRight) * camspeed;
            }
            // pan left
            else if (relative.x < _marginLeft)
            {
                velocityX = -(1f - relative.x / _marginLeft) * camspeed;
            }

            // pan up
            if (relative.y > 1 - _marginTop)
            {
                velocityY = (1f - (1f - relative.y) / _marginTop) * camspeed;
            }
            // pan down
            else if (relative.y < _marginBottom)
            {
                velocityY = -(1f - relative.y / _marginBottom) * camspeed;
            }

            return new Vector2(velocityX, velocityY);
        }

        /// <summary>
        /// Returns 1 inside the range or when moving back inward. Moving further out beyond a
        /// bound, it falls linearly to 0 over CameraBorderFreedom, so 100 past gives 0.8.
        /// </summary>
        private float GetDampForMaxMinBounds(float positionOnAxis, float direction, float minBound, float maxBound)
        {
            float damp = 1f;
            if (positionOnAxis > maxBound)
            {
                if (direction >= 0)
                {
                    damp = 1f - Mathf.Abs(positionOnAxis - maxBound) / CameraBorderFreedom;
                }
            }
            else if (positionOnAxis < minBound)
            {
                if (direction <= 0)
                {
                    damp = 1f - Mathf.Abs(minBound - positionOnAxis) / CameraBorderFreedom;
                }
            }
            damp = Mathf.Clamp(damp, 0f, 1f);
            return damp;
        }

        /// <summary>
        /// Returns the sign pointing back into the range, or 0 when inside it.
        /// </summary>
        private float GetDirectionOutOfBounds(float positionOnAxis, float minBound, float maxBound)
        {
            if (positionOnAxis > maxBound)
            {
                return -1f;
            }
            if (positionOnAxis < minBound)
            {
                return 1f;
            }
            return 0f;
        }

        /// <summary>
        /// Inside the segment's x span and below its height, damp falls over 125 units, so 25 below
        /// gives 0.8. Deeper points give negative values, which callers clamp or scale.
        /// </summary>
        private float GetDampForSpecialBoundsX(Vector3 positionOnAxis, float startBound, float endBound, float heightOnOthoAxis)
        {
            float damp = 1f;
            const float xBorderAround = 125;
            if (positionOnAxis.y < heightOnOthoAxis && positionOnAxis.x > startBound && positionOnAxis.x < endBound)
            {
                damp = 1f - Mathf.Abs(positionOnAxis.y - heightOnOthoAxis) / xBorderAround;
            }
            return damp;
        }
        /// <summary>
        /// Mirrors the method above for the vertical line. It applies left of x = heightOnOthoAxis
        /// and within the y span.
        /// </summary>
        private float GetDampForSpecialBoundsY(Vector3 positionOnAxis, float startBound, float endBound, float heightOnOthoAxis)
        {
            const float xBorderAround = 125;
            float damp = 1f;
            if (positionOnAxis.x < heightOnOthoAxis && positionOnAxis.y > startBound && positionOnAxis.y < endBound)
            {
                damp = 1f - Mathf.Abs(positionOnAxis.x - heightOnOthoAxis) / xBorderAround;
            }
            return damp;
        }

        private float GetDampenForCircle(Vector3 pos, Vector3 circlepos, float circlesize, float limitdown,
            float limitleft)
        {
            pos.z = circlepos.z;
            // Outside the quadrant right of limitleft and above limitdown, the circle has no
            // effect.
            if (pos.x < limitleft || pos.y < limitdown)
            {
                return 1;
            }
            var pointdir = pos - circlepos;
            var mag = pointdir.magnitude;
            float b = circlesize;
            // Inside the radius it returns distance / radius, so the centre gives 0. Outside, the
            // raw distance is at least the radius and clamps to 1.
            if (mag < b)
            {
                mag = mag / circlesize;
            }
            mag = Mathf.Clamp(mag, 0f, 1f);
            return mag;
        }

        private Vector3 GetDirForCircle(Vector3 pos, Vector3 circlepos, float circlesize, float limitdown, float limitleft)
        {
            pos.z = circlepos.z;
            if (pos.x < limitleft || pos.y < limitdown)
            {
                return Vector3.zero;
            }

            var pointdir = pos - circlepos;
            var mag = pointdir.magnitude;
            float b = circlesize;
            if (mag < b)
            {
                // Gives the unit vector from the centre outward. At the exact centre, normalising
                // yields zero.
                return pointdir.normalized;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Set to 1 on a press and -1 while coasting after release. Starting at 1 means no
        /// pull-back happens before the first release.
        /// </summary>
        private int _isClicked = 1;
    }
}
