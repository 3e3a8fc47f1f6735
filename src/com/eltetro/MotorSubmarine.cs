/*
 * Steers a separate slave transform toward a target point, inside the x/y bounds of the slave's
 * SubMove component. UpdateMe retargets to the mouse each frame. Move advances the slave at up to
 * 2000 units per second, slowing near the bounds and near the target. Fall drops the slave
 * straight down and resets Move's startup state. Target offsets and the move direction are
 * measured from this component's own transform, while movement is applied to the slave. Init must
 * run first, since every other method uses the slave, its SubMove and the camera it looks up.
 */
using UnityEngine;

namespace com.eltetro
{
    [System.Serializable]
    public class MotorSubmarine : MonoBehaviour
    {
	
        private Transform slave;
        private Camera scrollCam;
        private Vector3 targetPos;
        private Quaternion targetRot;
        private Vector3 dumpVel;
        private Vector3 dumpVelRot;
        private int dir = 1;
	
        private Vector3 oldScale;
        private SubMove _subMove;
	
	
        private float fallStart = -1;
        private float beginAfterMotion = -1;
        private float timeSinceFallStart;
        private float minDistance = 500;

        public void Init(Transform _slave)
        {
            this.slave = _slave;
            this._subMove = this.slave.GetComponent<SubMove>();
            // Requires a scene object named aquarium.camera with a Camera, which converts mouse
            // positions into world points.
            this.scrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();
            // The starting scale is kept so that direction flips can set y to plus or minus its
            // starting y size.
            this.oldScale = this.slave.localScale;
		
            targetPos = transform.position + Vector3.right * 200 + Vector3.down * 1;
            this.UpdateDir();
        }
	
        public void UpdateMe()
        {	
            this.UpdateTargetPos();
            this.GetTargetRotation();
        }
	
        public void Fall()
        {
            // Re-aims slightly right of this object, then resets beginAfterMotion so the next Move
            // starts over with a fresh target.
            targetPos = transform.position + Vector3.right * 200 + Vector3.down * 1;
            this.UpdateDir();
            beginAfterMotion = -1;
            // fallStart keeps the time of the first Fall call in a sequence; Move resets it to -1.
            if (fallStart == -1)
            {
                fallStart = Time.time;
            }
		
            // Drops at 0.8 × 981 ≈ 785 units per second, about 13 units per frame at 60 fps.
            slave.position += Vector3.down * Time.smoothDeltaTime * 0.8f * 981;
		
            targetPos = slave.position;
        }

        public void Move()
        {
            // Only the first Move at startup or after a Fall sets a target 1200 units to the right
            // and fixes the facing.
            if (beginAfterMotion == -1)
            {
                targetPos = transform.position + Vector3.right * 1200 + Vector3.down * 1;
                this.UpdateDir();
                beginAfterMotion = Time.time;
            }
            fallStart = -1;
		
            Vector3 targetMove = (this.targetPos - transform.position);


            float minXDamp = 1000;
            // Predicts where a full-speed step would land, to decide whether an edge is near.
            Vector3 expectedPos = transform.position + Time.smoothDeltaTime * 2000 * targetMove.normalized;
			
            float dampX = 1;
            float dampY = 1;

            // Within 1000 units of an edge and heading toward it, speed on that axis drops with
            // the remaining gap. With maxX 5000 and a predicted x of 4500, dampX is 500/1000 =
            // 0.5. The factor never falls below 0.1.
            if (expectedPos.x > this._subMove.maxX - minXDamp && targetMove.x > 0)
            {
                dampX = this._subMove.maxX - expectedPos.x;
                dampX /= minXDamp;
                dampX = Mathf.Clamp(dampX, 0.1f, 1);
            }
            else if (expectedPos.x < this._subMove.minX + minXDamp && targetMove.x < 0)
            {
                dampX = expectedPos.x - this._subMove.minX;
                dampX /= minXDamp;
                dampX = Mathf.Clamp(dampX, 0.1f, 1);
            }

            if (expectedPos.y > this._subMove.maxY - minXDamp && targetMove.y > 0)
            {
                dampY = this._subMove.maxY - expectedPos.y;
                dampY /= minXDamp;
                dampY = Mathf.Clamp(dampY, 0.1f, 1);
            }
            else if (expectedPos.y < this._subMove.minY + minXDamp && targetMove.y < 0)
            {
                dampY = expectedPos.y - this._subMove.minY;
                dampY /= minXDamp;
                dampY = Mathf.Clamp(dampY, 0.1f, 1);
            }

            // Each axis is capped by the other's factor (taken as at least 0.3), so braking near
            // one edge also slows the other axis. For example, dampX 1 and dampY 0.1 become dampX
            // 0.3 and dampY 0.1.
            dampX = Mathf.Clamp(dampX, 0, Mathf.Clamp(dampY, 0.3f, 1));
            dampY = Mathf.Clamp(dampY, 0, Mathf.Clamp(dampX, 0.3f, 1)); 


            // Beyond 500 units the step is full speed; closer in, it scales with distance, so at
            // 250 units away the slave moves at half speed.
            if (targetMove.magnitude > minDistance)
            {
                this.MoveTo(Time.smoothDeltaTime * 2000 * targetMove.normalized, dampX, dampY);
            }
            else
            {
                this.MoveTo(Time.smoothDeltaTime * 2000 * targetMove.normalized * (targetMove.magnitude / minDistance), dampX, dampY);
            }

            // Turns toward targetRot, which UpdateMe recomputes, at a rate of 10 times the frame
            // time.
            slave.rotation = Quaternion.Slerp(slave.rotation, this.targetRot, Time.smoothDeltaTime * 10);
            this.CorrectAngle();
        }

        private void MoveTo(Vector3 pos, float xdamp = 1, float ydamp = 1)
        {
            Vector3 desiredPos = slave.position + pos;

            if (desiredPos.x > _subMove.maxX && desiredPos.x < _subMove.minX)
            {
                pos.x = 0;
            }
            if (desiredPos.y > _subMove.maxY && desiredPos.y < _subMove.minY)
            {
                pos.y = 0;
            }
			
            // Applies the damping, then clamps the result into the SubMove rectangle, so the slave
            // stays inside it whatever the step size.
            pos.x = pos.x * xdamp;
            pos.y = pos.y * ydamp;


            this.slave.position += pos;
            this.slave.position = new Vector3(Mathf.Clamp(this.slave.position.x, this._subMove.minX, this._subMove.maxX), Mathf.Clamp(this.slave.position.y, this._subMove.minY, this._subMove.maxY), this.slave.position.z);
        }

        private void CorrectAngle()
        {
            // Zeroing the x and y Euler angles leaves only the roll about z, which keeps the slave
            // in the screen plane.
            Vector3 res = slave.eulerAngles;
            res.x = 0;
            res.y = 0;
            slave.eulerAngles = res;
        }
	
        private void UpdateTargetPos()
        {	
            // The depth is the slave's distance from the camera along z, so the mouse maps onto
            // the slave's own plane.
            targetPos = scrollCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, slave.position.z - scrollCam.transform.position.z));
        }

        public void UpdateDir()
        {
            Vector3 ls = slave.localScale;
            int newDir = 1;
            // A target to the right gives dir -1; a target to the left or level gives 1.
            if (targetPos.x > slave.position.x)
            {
                newDir = -1;
            }
            else
            {
                newDir = 1;
            }
		
            // On a change of side, the rotation snaps to the target and the sign of the y scale
            // flips to mirror the slave. Otherwise the current scale is kept.
            if (newDir != dir)
            {
                this.GetTargetRotation();
                slave.rotation = this.targetRot;
                ls.y = oldScale.y * newDir;
            }
            dir = newDir; 
            slave.localScale = ls;
        }
	
        private void GetTargetRotation()
        {
            Vector3 p = this.targetPos - slave.position;
            // The rotation carries (-1, 0, p.z) onto the direction to the target, so the slave's
            // -x axis is treated as its nose.
            this.targetRot = Quaternion.FromToRotation(new Vector3(-1, 0, p.z), p);
        }
	
        public void SetTargetPos(Vector3 pos)
        {
            this.targetPos = pos;
        }

        private bool NotArrived()
        {
            // 160000 is 400 squared, so this is true while the target is more than 400 units away.
            return (targetPos - this.slave.position).sqrMagnitude > 160000;
        }
	
        public void Reset()
        {
            // dir 1 resets to no rotation; dir -1 uses forward with up pointing down, which is a
            // 180-degree roll about z.
            if (this.dir == 1)
            {
                this.targetRot = Quaternion.identity;
            }
            else
            {
                this.targetRot = Quaternion.LookRotation(Vector3.forward, Vector3.down);
            }
        }
    }

}
