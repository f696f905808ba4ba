/*
 * Checks the NJM player model: a whole player, with its layout, pages, button links and playing
 * state, survives a DataContractSerializer round trip; the layout's reverse lookup of button links
 * follows page and button order; and the editor attributes on IButton take their display names
 * from the NJM resources.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CommonAttributes.PropertyEditor;
using NJM;
using NJM.Model;
using Xunit;

namespace Tests.NJM
{
    public class NjmModelTests
    {
        // The README example, as written there.
        [Fact]
        public void Player_RoundTripsThroughDataContractSerializer()
        {
            var intro = new CommonJmButton { Id = "b1", Title = "Intro" };
            var jingle = new CommonJmButton { Id = "b2", Title = "Jingle" };
            intro.NextButtons.Add(new ButtonLink("b2", true));   // b2 starts after b1

            var page = new CommonJmPage { Id = "p1", Title = "Main", Buttons = new List<IButton> { intro, jingle } };
            var layout = new CommonJmLayout { Id = "L1", Title = "Morning" };
            layout.Pages.Add(page);

            var player = new CommonNjmPlayer
            {
                Id = "studio1",
                CurrentLayout = layout,
                CurrentPageId = "p1",
                PlayingButtons = new CommonJmPlayingState
                {
                    new CommonPlayingButton { ButtonId = "b1", PlayPosition = 2.5f, PlayDuration = 10, State = ButtonStates.Playing }
                }
            };

            // The serializer is built for the root type; the nested layout, pages, buttons and
            // playing state must all survive with it.
            var serializer = new DataContractSerializer(typeof(CommonNjmPlayer));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, player);
            // The stream is rewound after writing, or ReadObject would start at its end and find
            // nothing to read.
            stream.Position = 0;
            var copy = (CommonNjmPlayer)serializer.ReadObject(stream);

            List<ButtonLink> prev = copy.CurrentLayout.GetPrevButtonArray("b2");   // [b1, AutoStart]

            // The link stored on b1 is still found from b2's side after deserialization, with its
            // AutoStart flag.
            Assert.Equal("b1", prev.Single().BtnId);
            Assert.True(prev.Single().AutoStart);
            Assert.Equal("p1", copy.CurrentPageId);
            var copiedPage = copy.CurrentLayout.Pages.Single();
            Assert.Equal("Main", copiedPage.Title);
            // The buttons keep their order through the IButton list.
            Assert.Equal(new[] { "b1", "b2" }, copiedPage.Buttons.Select(b => b.Id));
            Assert.Equal("Jingle", copiedPage.Buttons.Last().Title);
            var playing = copy.PlayingButtons.Single();
            Assert.Equal("b1", playing.ButtonId);
            Assert.Equal(2.5f, playing.PlayPosition);
            Assert.Equal(ButtonStates.Playing, playing.State);
        }

        [Fact]
        public void GetPrevButtonArray_FindsLinksOnAllPagesSkippingSelfLinks()
        {
            var a = new CommonJmButton { Id = "a" };
            var b = new CommonJmButton { Id = "b" };
            var c = new CommonJmButton { Id = "c" };
            var d = new CommonJmButton { Id = "d" };
            a.NextButtons.Add(new ButtonLink("c", false));
            a.NextButtons.Add(new ButtonLink("c", true));    // a second link from a: the first counts
            b.NextButtons.Add(new ButtonLink("d", true));    // links elsewhere
            c.NextButtons.Add(new ButtonLink("c", true));    // links to itself
            d.NextButtons.Add(new ButtonLink("c", true));
            var layout = new CommonJmLayout();
            layout.Pages.Add(new CommonJmPage { Buttons = new List<IButton> { a, b } });
            layout.Pages.Add(new CommonJmPage { Buttons = new List<IButton> { c, d } });

            var prev = layout.GetPrevButtonArray("c");

            // Results follow page order, then button order: b's link goes elsewhere, c's link to
            // itself is skipped, and a's first link gives the AutoStart false.
            Assert.Equal(new[] { "a", "d" }, prev.Select(l => l.BtnId));
            Assert.Equal(new[] { false, true }, prev.Select(l => l.AutoStart));
            // A button nothing links to gives an empty list, not null.
            Assert.Empty(layout.GetPrevButtonArray("a"));
        }

        [Fact]
        public void EditorAttributes_ReadDisplayNamesFromNjmResources()
        {
            // The display name is read through the attribute, so this checks the resource lookup
            // behind it and not a fixed string.
            var loop = typeof(IButton).GetProperty("Loop").GetCustomAttribute<PropertyItemAttribute>();
            Assert.Equal("Воспроизведение в цикле", loop.DisplayName);

            var groups = typeof(IButton).GetCustomAttributes<GroupForTabAttribute>();
            // The group is picked by its UID from among all GroupForTabAttribute instances on
            // IButton; Single fails if that UID appears twice.
            Assert.Equal("Параметры зоны текста", groups.Single(g => g.GroupUID == EditorResNames.ZoneTextGroup).DisplayName);
        }
    }
}
