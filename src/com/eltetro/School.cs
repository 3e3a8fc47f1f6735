/*
 * Keeps a group of fish GameObjects in formation around one leader fish. Group, Offsets and
 * Positions are parallel lists that share an index, and each Fish's SchoolID records the index it
 * got when it joined. Adding a member picks a new random leader and rerolls every offset.
 * UpdatePositions, driven each frame by the manager, then sets each target to the leader's current
 * position plus that member's offset, keeping the leader's z. Removing a member drops its entries
 * from all three lists, picks a leader again, and plays an exit before the object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


namespace com.eltetro
{
    public class School {
        public SchoolManager Manager;
        public string TagName;
        public Fish Leader;
        public List<GameObject> Group;
        /// <summary>
        /// Target point for each member, at the same index as Group; UpdatePositions rewrites it
        /// from Leader and Offsets, and GetPosition hands it out.
        /// </summary>
        public List<Vector3> Positions;
        /// <summary>
        /// Random x/y offset from the leader for each member, with each coordinate within plus or
        /// minus LeaderDist; z is always zero, so targets share the leader's depth.
        /// </summary>
        public List<Vector3> Offsets;
        public float SchoolPolarity = 0.3f;
        public float SchoolNeighborDist = 0.1f;
        public float ShoalPolarity = 0.2f;
        public float ShoalNeighborDist = 0.4f;
        /// <summary>
        /// Half the side of the square around the leader that offsets fall in; the constructor
        /// argument overwrites this default.
        /// </summary>
        public float LeaderDist = 2f;

        public School(float distance)
        {
            Group = new List<GameObject>();
            Positions = new List<Vector3>();
            Offsets = new List<Vector3>();
            LeaderDist = distance;
        }

        public void OnDisable()
        {
            Group.Clear();
            Positions.Clear();
            Offsets.Clear();
        }

        public void AddMember(GameObject member)
        {
            Fish fish = member.GetComponent<Fish>();
            // SchoolID is set to the index the fish takes in Group; MakeMeControlledLeader
            // compares it alongside the instance ID.
            fish.SchoolID = Group.Count;
            Group.Add(member);

            // Float Random.Range includes both ends, so with LeaderDist 2 each coordinate falls in
            // [-2, 2].
            float offX = UnityEngine.Random.Range(-LeaderDist, LeaderDist);
            float offY = UnityEngine.Random.Range(-LeaderDist, LeaderDist);

            Vector3 offset = new Vector3(offX, offY, 0);

            Offsets.Add(offset);

            // For the first member there is no leader yet, so the offset is measured from the
            // world origin.
            if (Leader != null)
            {
                float posX = Leader.transform.position.x + offX;
                float posY = Leader.transform.position.y + offY;
                float posZ = Leader.transform.position.z;

                Vector3 newPos = new Vector3(posX, posY, posZ);

                Positions.Add(newPos);
            }
            else
            {
                float posX = offX;
                float posY = offY;
                float posZ = 0;

                Vector3 newPos = new Vector3(posX, posY, posZ);

                Positions.Add(newPos);
            }

            // Every add picks the leader again and regenerates all offsets and positions, which
            // replaces the entries just appended. InitPositions reads Leader, and PickRandomLeader
            // sets it here because Group has at least one member.
            PickRandomLeader();
            InitPositions();
        }

        public void PickRandomLeader()
        {
            // Integer Random.Range excludes the max, so num is a valid index from 0 to Count-1.
            // With an empty Group no fish is flagged and Leader keeps its old value.
            int num = UnityEngine.Random.Range(0, Group.Count);

            for (int i = 0; i < Group.Count; i++)
            {
                Fish fish = Group[i].GetComponent<Fish>();

                // Exactly one member ends up with IsLeader true, so any previous leader is
                // demoted.
                if (i == num)
                {
                    fish.IsLeader = true;
                    Leader = fish;
                }
                else
                {
                    fish.IsLeader = false;
                }
            }
        }

        // Puts fish into "default" mode, as if it wasn't a controlled leader
        public void MakeMeCivillian()
        {
            // Remove ourselves from being the global leader
            Manager.SetCurrentLeader(null);

            // Delete reference to leader as no longer controlled
            Leader = null;
        }

        /// <summary>
        /// Hands leadership to the given fish and registers it with the manager as the controlled
        /// leader; nothing changes unless Manager is set.
        /// </summary>
        public void MakeMeControlledLeader(Fish fish)
        {
            if (Manager != null)
            {
                Leader = fish;
                Manager.SetCurrentLeader(fish);

                Debug.Log("# School.MakeMeControlledLeader() - Setting flags");

                foreach(var member in Group)
                {
                    Fish leader = member.GetComponent<Fish>();

                    // Both the SchoolID and the Unity instance ID must match, so only the exact
                    // component passed in is flagged.
                    if(leader.SchoolID == fish.SchoolID && leader.GetInstanceID() == fish.GetInstanceID())
                    {
                        Debug.Log("# School.MakeMeControlledLeader() - New leader picked");
                        leader.IsLeader = true;
                    }
                    else
                    {
                        leader.IsLeader = false;
                        leader.ChoiceCount = leader.ChoiceInterval = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Offsets and Positions from scratch, with one fresh random offset per Group
        /// member around the current Leader. Leader must be non-null whenever Group is non-empty.
        /// </summary>
        public void InitPositions()
        {
            Offsets.Clear();
            Positions.Clear();

            for (int i = 0; i < Group.Count; i++)
            {
                float offX = UnityEngine.Random.Range(-LeaderDist, LeaderDist);
                float offY = UnityEngine.Random.Range(-LeaderDist, LeaderDist);

                float posX = Leader.transform.position.x + offX;
                float posY = Leader.transform.position.y + offY;
                float posZ = Leader.transform.position.z;

                Vector3 pos = new Vector3(posX, posY, posZ);
                Vector3 offset = new Vector3(offX, offY, 0);

                Positions.Add(pos);
                Offsets.Add(offset);
            }
        }

        public void UpdatePositions()
        {
            for (int i = 0; i < Group.Count; i++)
            {
                // With no leader the method returns at once, and Positions keep their last values.
                if(Leader == null)
                {
                    return;
                }

                // Example: a leader at (5, 1, -2) with offset (0.5, -1.5, 0) gives the target
                // (5.5, -0.5, -2).
                Positions[i] = new Vector3(Leader.transform.position.x + Offsets[i].x,
                                           Leader.transform.position.y + Offsets[i].y, Leader.transform.position.z);
            }
        }

        public Vector3 GetPosition(GameObject fish)
        {
            int num = Group.IndexOf(fish);

            // A fish that is not in Group gets Vector3.zero instead of an exception.
            if (num == -1)
            {
                return Vector3.zero;
            }

            return Positions[num];
        }

        public void RemoveMember(Fish fish)
        {
            // The fish must belong to this school. The same index is removed from all three lists
            // to keep them aligned.
            int index = Group.IndexOf(fish.gameObject); // Get the destoryed fish's index

            Group.RemoveAt(index); // Remove it from the school, removing the need to call "IndexOf" last second
            Offsets.RemoveAt(index); // Remove the same index offsets
            Positions.RemoveAt(index); // Remove the same index positions

            // A new leader is picked even when the removed fish was not the leader, and targets
            // are refreshed before the exit animation starts.
            PickRandomLeader();
            UpdatePositions();

            // AquariumJelly and GlowDude shrink to zero scale with an elastic ease over 1.1 to 1.3
            // seconds before being destroyed. Other fish go through their own GoKillYourself
            // sequence, which hands back the GameObject to destroy.
            if (fish is AquariumJelly || fish is GlowDude)
            {
                var newTween = new GoTween(fish.transform, 1.0f + UnityEngine.Random.Range(0.1f, 0.3f),
                    new GoTweenConfig().setEaseType(GoEaseType.ElasticIn)
                        .scale(Vector3.zero), (callbackTween) =>
                        {
                            // This destroys the whole GameObject at the end of the frame. The InputItem
                            // lookup after it still runs before then.
                            UnityEngine.Object.Destroy (fish.gameObject); // Destory fish and remove InputItems

                            // Because unity doesn't know to remove it's internal input items referecnce, lets do it ourselves
                            InputManager[] sceneInputManagers = UnityEngine.Object.FindObjectsOfType(typeof(InputManager)) as InputManager[];

                            // Every InputManager in the scene drops this fish's InputItem from its
                            // list.
                            sceneInputManagers.ToList().ForEach(manager =>
                            {
                                if (manager.InputItems.Contains(fish.GetComponent<InputItem>()))
                                {
                                    manager.InputItems.Remove(fish.GetComponent<InputItem>());
                                }
                            });
                        });

                Go.addTween(newTween);
            }
            else
            {
                fish.GoKillYourself((gameObj) =>
                 {
                     UnityEngine.Object.Destroy(gameObj); // Destory fish and remove InputItems

                     // Because unity doesn't know to remove it's internal input items referecnce, lets do it ourselves
                     InputManager[] sceneInputManagers = UnityEngine.Object.FindObjectsOfType(typeof(InputManager)) as InputManager[];

                     sceneInputManagers.ToList().ForEach(manager =>
                     {
                         if (manager.InputItems.Contains(gameObj.GetComponent<InputItem>()))
                         {
                             manager.InputItems.Remove(gameObj.GetComponent<InputItem>());
                         }
                     });

                 });
            }
        }

        /// <summary>
        /// Starts a shrink tween on every member at once. Each tween's completion removes its fish
        /// from Group, and the one that empties Group also clears Positions and Offsets.
        /// </summary>
        public void DestoryMembers()
        {
            foreach(var member in Group)
            {
                // Captured per iteration so that each callback removes and destroys its own
                // member.
                GameObject copy = member;

                var newTween = new GoTween(copy.transform, 1.0f + UnityEngine.Random.Range(0.1f, 0.3f),
                    new GoTweenConfig().setEaseType(GoEaseType.ElasticIn)
                    .scale(Vector3.zero), (callbackTween)=>
                    {
                        // This runs when the tween finishes, after the foreach has ended, so
                        // removing from Group here does not disturb the loop.
                        Group.Remove(copy); // Remove it from the school, removing the need to call "IndexOf" last second

                        if (Group.Count == 0)
                        {
                            Positions.Clear();
                            Offsets.Clear(); // Remove the same index offsets
                    
                        }

                        UnityEngine.Object.Destroy(copy.gameObject); // Destory fish and remove InputItems
                    });

                Go.addTween(newTween);
            }
        }

        /// <summary>
        /// Pairs a target position with its leader offset for one member.
        /// </summary>
        public class MemberData
        {
            public Vector3 Position;
            public Vector3 Offset;
        }
    }
}
