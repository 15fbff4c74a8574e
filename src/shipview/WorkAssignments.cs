/*
 * Tracks which crew member is assigned to which station. Each pairing is kept in two dictionaries,
 * one keyed by member and one by station, which change together. A new assignment starts idle.
 * StartWorking marks it as working and calls the station's WorkStart. Removing a working pairing,
 * by member or by station, calls WorkStop. Reassigning a member first drops their old pairing.
 * StopWorking and RemoveMember both remove the pairing entirely.
 */
namespace shipview
{
    using System.Collections.Generic;
    using UnityEngine;

    public class WorkAssignments
    {
        /// <summary>
        /// Assignment is a struct, so a change to a fetched copy takes effect only after the copy
        /// is written back into both dictionaries.
        /// </summary>
        private struct Assignment
        {
            public CrewMember member;
            public Station station;
            public bool isWorkingAtStation;
        }

        private Dictionary<CrewMember, Assignment> memberAssignments = new Dictionary<CrewMember, Assignment>();
        private Dictionary<Station, Assignment> stationAssignments = new Dictionary<Station, Assignment>();

        public void Assign(CrewMember member, Station station)
        {
            Assignment oldAssignment;
            if (memberAssignments.TryGetValue(member, out oldAssignment))
            {
                RemoveAssignment(oldAssignment);
            }

            var assignment = new Assignment()
            {
                member = member,
                station = station,
                isWorkingAtStation = false,
            };
            // An existing entry for this station is overwritten; the earlier member's own entry is
            // not changed here.
            this.stationAssignments[station] = assignment;
            this.memberAssignments[member] = assignment;
        }

        public void Unassign(CrewMember member)
        {
            Assignment assignment;
            bool exists = this.memberAssignments.TryGetValue(member, out assignment);
            if (exists)
            {
                RemoveAssignment(assignment);
            }
        }

        public void StartWorking(CrewMember member)
        {
            Assignment assignment;
            bool exists = this.memberAssignments.TryGetValue(member, out assignment);
            // Requires an assigned member. Otherwise TryGetValue leaves a default Assignment with
            // a null station, and using that station as a key throws.
            Debug.LogFormat("{0} starting work at {1}", member, assignment.station);
            assignment.isWorkingAtStation = true;
            // Both maps are updated before WorkStart, so IsWorkingAtStation already reports true
            // during that call.
            this.memberAssignments[member] = assignment;
            this.stationAssignments[assignment.station] = assignment;
            assignment.station.WorkStart(member);
        }

        public void StopWorking(CrewMember m)
        {
            Unassign(m);
        }

        public void RemoveMember(CrewMember member)
        {
            this.Unassign(member);
        }

        public void RemoveStation(Station station)
        {
            Assignment assignment;
            bool exists = this.stationAssignments.TryGetValue(station, out assignment);
            if (exists)
            {
                RemoveAssignment(assignment);
            }
        }

        public Station GetAssignment(CrewMember member)
        {
            Assignment assignment;
            if (this.memberAssignments.TryGetValue(member, out assignment))
            {
                return assignment.station;
            }

            return null;
        }

        public bool IsAssigned(Station station)
        {
            return this.stationAssignments.ContainsKey(station);
        }

        public bool IsWorkingAtStation(CrewMember member)
        {
            Assignment assignment;
            bool exists = this.memberAssignments.TryGetValue(member, out assignment);

            return exists && assignment.isWorkingAtStation;
        }

        private void RemoveAssignment(Assignment assignment)
        {
            this.memberAssignments.Remove(assignment.member);
            this.stationAssignments.Remove(assignment.station);

            // Entries are removed first, so WorkStop runs with the pairing already gone. Only a
            // pairing that got WorkStart receives WorkStop.
            if (assignment.isWorkingAtStation)
            {
                assignment.station.WorkStop(assignment.member);
            }
        }
    }
}
