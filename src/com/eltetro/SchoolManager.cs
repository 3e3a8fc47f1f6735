/*
 * Owns the list of schools and the fish currently under player control. Schools are built from
 * tagged scene objects or from a given list. Each member is added through School.AddMember and
 * pointed back to its school through MySchool, and later fish can join an existing school by its
 * tag name. Update moves each school's targets after its leader, and ClearAllSchools tears the
 * schools down one at a time from a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.eltetro
{
    public class SchoolManager {
        public List<School> Schools;
        public Fish CurrentControlledLeader;

        public SchoolManager()
        {
            Schools = new List<School>();
        }

        public void MakeSchoolFromTag(string tag, float distance)
        {
            var school = new School(distance);

            // Each object found must have a Fish component, because AddMember and the MySchool
            // assignment use it directly.
            var maybeFishes = GameObject.FindGameObjectsWithTag(tag);

            school.Manager = this;
            school.TagName = tag;

            foreach (GameObject fishEntry in maybeFishes)
            {
                school.AddMember(fishEntry);
                fishEntry.GetComponent<Fish>().MySchool = school;
            }

            Schools.Add(school);
        }

        /// <summary>
        /// Adds a fish to a school by tag name
        /// </summary>

        public bool AddToSchool(GameObject gameObj, string groupName)
        {
            // The first school whose TagName matches is used. A false result means no school has
            // that name, and the object is left untouched.
            var school = Schools.Find(s => s.TagName.Equals(groupName));

            if (school == null)
            {
                return false;
            }

            school.AddMember(gameObj);

            gameObj.GetComponent<Fish>().MySchool = school;

            return true;
        }

        public School MakeSchoolFromList(IEnumerable<GameObject> fishList, string groupName, float distance)
        {
            School school = new School(distance);

            school.Manager = this;
            school.TagName = groupName;

            foreach (GameObject fishEntry in fishList)
            {
                school.AddMember(fishEntry);
                fishEntry.GetComponent<Fish>().MySchool = school;
            }

            Schools.Add(school);

            return school;
        }

        public void SetCurrentLeader(Fish leader)
        {
            CurrentControlledLeader = leader;
        }

        public void InitPositionAll()
        {
            foreach(var school in Schools)
            {
                school.InitPositions();
            }
        }

        public void PickRandomLeadersAll()
        {
            foreach(var school in Schools)
            {
                school.PickRandomLeader();
            }
        }

        public void Update()
        {
            for(int i = 0; i < Schools.Count; i++)
            {
                Schools[i].UpdatePositions();            
            }
        }

        /// <summary>
        /// Forgets all schools and the controlled leader without destroying any fish, unlike
        /// ClearAllSchools.
        /// </summary>
        public void Clear()
        {
            Schools.Clear();
            CurrentControlledLeader = null;
        }

        public void ClearAllSchools()
        {
            CoroutineUtil.StartCoroutine(ClearGroupByGroup());
        }

        IEnumerator ClearGroupByGroup()
        {
            CurrentControlledLeader = null;

            for (int i = 0; i < Schools.Count; i++)
            {
                var school = Schools[i];

                if (school != null)
                {
                    school.DestoryMembers();

                    // Waits 0.1 seconds between schools so their shrink animations start
                    // staggered; null entries are skipped without a wait.
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // The list is emptied once the last school has started its animation, while those
            // tweens may still be running.
            Schools.Clear();
        }
    }
}
