/*
 * Runs the directory lookups of AdHelper and ContextExplorer against the fixture directory.xml,
 * whose path the constructor puts in AD_DIRECTORY_FILE; xUnit builds a new instance for each test,
 * so the variable is set before every one. The tests compare sorted login lists, contrast direct
 * with recursive membership, and fix how unknown names come back: null from a single lookup, an
 * empty list, or a group with a null name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using D23Common.ActiveDirectory;
using Solrovan.ActiveDirectory;
using Xunit;

namespace Tests.AD
{
    // Runs on tests/AD/directory.xml: Presenters > Editors > Night > Presenters, a cycle.
    public class DirectoryLookupTests
    {
        public DirectoryLookupTests()
        {
            Environment.SetEnvironmentVariable("AD_DIRECTORY_FILE", Path.Combine(Folder(), "directory.xml"));
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path, so the fixture
        /// is looked for beside the sources, not the build output, and the sources must be at that
        /// path when the tests run.
        /// </summary>
        static string Folder([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Sorting makes the comparisons independent of the order in which the lookups return
        /// users.
        /// </summary>
        static string[] Logins(IEnumerable<UserInfo> users)
        {
            return users.Select(u => u.Login).OrderBy(l => l).ToArray();
        }

        [Fact]
        public void AdHelper_CollectsNestedMembersAndStopsAtTheCycle()
        {
            var users = AdHelper.GetGroupMembers(new[] { "Presenters" }).ToList();

            Assert.Equal(new[] { "alice", "bob", "carol", "dave" }, users.Select(u => u.Login).OrderBy(l => l));
            Assert.True(users.Single(u => u.Login == "carol").Disabled);
            Assert.Equal("Alice Archer", users.Single(u => u.Login == "alice").FullName);
        }

        [Fact]
        public void ContextExplorer_FindsDirectAndRecursiveMembers()
        {
            using (var ce = ContextExplorer.CreateDomainExplorer("example"))
            {
                Assert.Equal(new[] { "alice" }, Logins(ce.FindUsersInGroup("Presenters", FindInGroupsMethod.Direct)));
                Assert.Equal(new[] { "alice", "bob", "carol", "dave" }, Logins(ce.FindUsersInGroup("Night", FindInGroupsMethod.Recoursive)));
                Assert.Equal(new[] { "bob", "dave" },
                             Logins(ce.FindUsersInGroups(new[] { "Editors", "Engineers" }, FindInGroupsMethod.Direct)));
                Assert.Equal(new[] { "alice", "bob", "carol", "dave" },
                             Logins(ce.FindUsersInGroups(new[] { "Engineers", "Editors", "Presenters" }, FindInGroupsMethod.Recoursive)));
            }
        }

        [Fact]
        public void UnknownGroup_GivesNoUsers()
        {
            Assert.Empty(AdHelper.GetGroupMembers(new[] { "Nobody" }));
            using (var ce = ContextExplorer.CreateDomainExplorer(null))
            {
                // An unknown group gives null on its own, but in the next call it is skipped among
                // others, leaving only Engineers' dave.
                Assert.Null(ce.FindUsersInGroup("Nobody", FindInGroupsMethod.Recoursive));
                Assert.Equal(new[] { "dave" }, Logins(ce.FindUsersInGroups(new[] { "Nobody", "Engineers" }, FindInGroupsMethod.Recoursive)));
                Assert.Null(ce.FindGroup("Nobody").Name);
                Assert.Equal("Engineers", ce.FindGroup("Engineers").Name);
            }
        }

        [Fact]
        public void FindGroupsForUser_GivesDirectGroups()
        {
            using (var ce = ContextExplorer.CreateDomainExplorer("EXAMPLE"))
            {
                Assert.Equal(new[] { "Engineers", "Night" }, ce.FindGroupsForUser("dave").Select(g => g.Name).OrderBy(n => n));
                // erin is known but has no groups and gives an empty list, while an unknown login
                // gives null.
                Assert.Empty(ce.FindGroupsForUser("erin"));
                Assert.Null(ce.FindGroupsForUser("nobody"));
            }
        }
    }
}
