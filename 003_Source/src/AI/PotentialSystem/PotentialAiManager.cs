/*
 * Keeps a set of AI users and a list of links between pairs of users that relate to each other in
 * either direction, and drives their per-frame updates. AddUser pairs the new user with each
 * existing one, creates one shared link per related pair and gives it to whichever side reports
 * the relation. RemoveUser detaches every link touching the user before dropping it. Update runs
 * all links first, then all users, and does nothing while Enabled is false; DrawHelper prints
 * counts and draws links and users at two heights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Engine.Framework;
using Engine.Math;
using Engine.ObjectSystem;

using GartaLix.ObjectSystem.AI.PotentialSystem.Users;
using GartaLix.ObjectSystem.Tools;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.AI.PotentialSystem
{
    public class PotentialAiManager
    {
        private List<AiUserBase> users_ = new List<AiUserBase>();
        private List<PotentialAiLink> links_ = new List<PotentialAiLink>();

        bool enabled_ = true;
        [NonSerializable]
        [Browsable(false)]
        internal bool Enabled
        {
            get { return enabled_; }
            set { enabled_ = value; }
        }

        internal void AddUser(AiUserBase user)
        {
            // Without this guard a second AddUser would build a second set of links for the same
            // pairs.
            if (users_.Contains(user))
                return;

            users_.Add(user);
            // The user is already in users_ at this point, so AddLinksForUser must skip it through
            // its self check.
            AddLinksForUser(user);
        }

        internal void RemoveUser(AiUserBase user)
        {
            if (!users_.Contains(user))
                return;

            // Every link containing the user is detached and discarded before the user leaves the
            // list.
            RemoveLinksForUser(user);
            users_.Remove(user);
        }

        private void AddLinksForUser(AiUserBase userToAdd)
        {
            foreach (AiUserBase ai in users_)
            {
                if (ai == userToAdd)
                    continue;

                // The relation is checked both ways because it can be one-sided: if only userToAdd
                // relates to ai, one link is still created, but only userToAdd registers it.
                bool hasRelA = userToAdd.HasRelationTo(ai);
                bool hasRelB = ai.HasRelationTo(userToAdd);

                if (!hasRelA && !hasRelB)
                    continue; //no relation, do not link

                PotentialAiLink newLink = AddPotentialAiLink(userToAdd, ai);
                if (hasRelA)
                    userToAdd.AddAiRelation(ai, newLink);

                if (hasRelB)
                    ai.AddAiRelation(userToAdd, newLink);
            }
        }

        private void RemoveLinksForUser(AiUserBase userToRemove)
        {
            // Matches are collected first because removing from links_ while enumerating it would
            // throw InvalidOperationException.
            List<PotentialAiLink> linksToRemove = new List<PotentialAiLink>();

            foreach (PotentialAiLink link in links_)
            {
                if (link.ContainsUser(userToRemove))
                    linksToRemove.Add(link);
            }

            foreach (PotentialAiLink link in linksToRemove)
            {
                link.RemoveRelations();
                links_.Remove(link);
            }
        }

        private PotentialAiLink AddPotentialAiLink(AiUserBase userToAdd, AiUserBase userTarget)
        {
            PotentialAiLink newLink = new PotentialAiLink(userToAdd, userTarget);
            links_.Add(newLink);
            return newLink;
        }

        internal void Update(UpdateEventArgs e)
        {
            if (!Enabled)
                return;

            SimpleProfiler profiler = SimpleProfiler.StartNew();

            // Each frame all links are updated before any user.
            foreach (PotentialAiLink link in links_)
                link.Update(e);

            foreach (AiUserBase user in users_)
                user.Update(e);

            profiler.Stop();

            // The elapsed time is measured on every update but printed only when the AI debug
            // category is selected.
            if (Debug.Category == GlobalConfig.DEBUG_CATEGORY_AI_REL_SYS)
                Debug.WriteLine("[Ai] update elapsed time: " + profiler.GetElapsedTimeMili().ToString());
        }

        private int CountRelations()
        {
            int relationsCount = 0;
            // Sums the per-user relation lists, so a link held by both sides of a pair counts
            // twice.
            foreach (AiUserBase user in users_)
                relationsCount += user.Relations.Count;

            return relationsCount;
        }

        internal void DrawHelper(DebugDrawEventArgs e, RealTimeDebugInspector debugInspector)
        {
            Debug.WriteLine("[Ai] num of users:     " + users_.Count);
            Debug.WriteLine("[Ai] num of links:     " + links_.Count);
            Debug.WriteLine("[Ai] num of relations: " + CountRelations());

            // Links are drawn at height 1 and users 0.2 higher, at 1.2.
            Vector3 position = 1f * Vector3.UnitY;

            //links
            foreach (PotentialAiLink link in links_)
                link.DrawHelper(e, position);

            position += 0.2f * Vector3.UnitY;

            //users
            foreach (AiUserBase user in users_)
                user.DrawHelper(e, debugInspector, position);
        }

    }
}
