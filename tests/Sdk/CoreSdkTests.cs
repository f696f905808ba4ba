/*
 * These xUnit tests pin down SDK helper behaviour through assertions: reading typed settings with
 * defaults, round-tripping objects through a settings node or a string, Markup timing arithmetic,
 * joining media-element attribute lists, enum and localized attribute text, progress-proxy
 * forwarding and cancellation, and collection-change events. Most tests build their own objects
 * and share nothing. The last one goes through the shared test host's event delivery, and its
 * receiver has to subscribe before anything is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using D3API.Common.ValueContainer;
using Solrovan;
using Solrovan.Actions;
using Solrovan.Helpers;
using Solrovan.Plugins;
using Solrovan.Serialization;
using Xunit;

namespace Tests.Sdk
{
    public class CoreSdkTests
    {
        [Fact]
        public void VCLoader_ReadsTypedValuesWithDefaults()
        {
            var vc = new SolrovanHost.SettingsNode("root");
            // Backslash-separated keys place values under a child node "node", which FindNode then
            // returns so that Load can use relative names.
            vc.SetValue("node\\Name", "batch");
            vc.SetValue("node\\Count", 5L);
            // The date is stored as raw ticks under a dotted key, and the assertion at 30 expects
            // Load on the root to turn the ticks back into a DateTime.
            vc.SetValue("Range.From", new DateTime(2026, 1, 2).Ticks);
            var node = vc.FindNode("node");

            Assert.Equal("batch", VCLoader.Load<string>(node, "Name", null));
            // The value is stored as a long 5, and the int default selects an int result, so Load
            // has to convert it.
            Assert.Equal(5, VCLoader.Load(node, "Count", 0));
            Assert.Equal(7, VCLoader.Load(node, "Missing", 7));
            Assert.Equal(new DateTime(2026, 1, 2), vc.Load("Range.From", DateTime.Now));
            int dst = 1;
            // The ref overload reports a missing key by returning false and leaves dst at its
            // prior value, 1.
            Assert.False(VCLoader.Load(node, "Missing", ref dst));
            Assert.Equal(1, dst);
        }

        /// <summary>
        /// The data-contract members are public fields, which are used for both the settings-node
        /// serializer and the string helper.
        /// </summary>
        [DataContract]
        public class Sample
        {
            [DataMember] public string Name;
            [DataMember] public List<int> Items;
        }

        [Fact]
        public void VCSerializer_And_SerializerHelper_RoundTrip()
        {
            var vc = new SolrovanHost.SettingsNode("root");
            var obj = new Sample { Name = "x", Items = new List<int> { 1, 2 } };
            new VCSerializer().Serialize(obj, vc);
            // A fresh serializer instance does the reading, so the round trip can depend only on
            // what was written into vc.
            var back = new VCSerializer().Deserialize<Sample>(vc);
            Assert.Equal("x", back.Name);
            Assert.Equal(new[] { 1, 2 }, back.Items);

            var text = SerializerHelper.ObjectToString(obj);
            Assert.Equal(new[] { 1, 2 }, SerializerHelper.ObjectFromString<Sample>(text, null).Items);
        }

        /// <summary>
        /// This class is marked Serializable and uses properties, where Sample uses fields, and it
        /// exercises the second serializer on a list and on an array.
        /// </summary>
        [Serializable]
        public class PrimitiveLists
        {
            public List<int> Numbers { get; set; }
            public string[] Names { get; set; }
        }

        [Fact]
        public void VCSerializer2_RoundTripsListsOfPrimitives()
        {
            var vc = new SolrovanHost.SettingsNode("root");
            VCSerializer2.Serialize(new PrimitiveLists { Numbers = new List<int> { 3, 4 }, Names = new[] { "x", "y" } }, vc);
            var back = new PrimitiveLists();
            VCSerializer2.Deserialize(back, vc);
            Assert.Equal(new[] { 3, 4 }, back.Numbers);
            Assert.Equal(new[] { "x", "y" }, back.Names);
        }

        [Fact]
        public void Markup_PlaytimeAndRuntime_ClampAtZero()
        {
            var m = new Markup { SmplTotalSize = 1000 };
            // With a total of 1000, the expected Playtime of 850 equals 1000 minus the 100 roll-in
            // and the 50 roll-out.
            m.SetMark(Markup.LabelId.ID_ROLL_IN, 100);
            m.SetMark(Markup.LabelId.ID_ROLL_OUT, 50);
            m.SetMark(Markup.LabelId.ID_START_THIS, 300);
            Assert.Equal(850, m.Playtime);
            // The expected 550 equals that 850 less the 300 start mark.
            Assert.Equal(550, m.Runtime);
            // After the start-next mark is set, the test expects Runtime to be clamped to 0
            // instead of going negative.
            m.SetMark(Markup.LabelId.ID_START_NEXT, 600);
            Assert.Equal(0, m.Runtime);
        }

        [Fact]
        public void MedaElemHelper_ReadsEachAttributeList()
        {
            var e = new SolrovanHost.MediaElem
            {
                Artist = new List<AttributeValue> { new AttributeValue("A1"), new AttributeValue("A2") },
                Author = new List<AttributeValue> { new AttributeValue("W") },
                Category = new List<AttributeValue> { new AttributeValue("C") },
            };
            var h = new MedaElemHelper(e);
            // Several attribute values come back joined with ';', so two artists give "A1;A2".
            Assert.Equal("A1;A2", h.GetArtist());
            Assert.Equal("W", h.GetAuthor());
            Assert.Equal("C", h.GetCategory());
        }

        private enum Described
        {
            [System.ComponentModel.Description("Shown")] WithText,
            Plain,
        }

        [Fact]
        public void LocalizedAttributes_And_EnumDescription()
        {
            Assert.Equal("Shown", Described.WithText.GetDescription());
            // A member with no Description attribute falls back to its own name.
            Assert.Equal("Plain", Described.Plain.GetDescription());
            Assert.Equal("Test caption", new NetHelpers.Localized.LocalizedDisplayNameAttribute("Caption", typeof(TestStrings)).DisplayName);
            // Passing the resource type as a Type or as a type name is expected to resolve the key
            // "Caption" to the same text.
            Assert.Equal("Test caption", new NetHelpers.Localized.LocalizedDisplayNameAttribute("Caption", "TestStrings").DisplayName);
            Assert.Equal("Test caption", new LocalizedDescriptionAttribute("Caption", typeof(TestStrings)).Description);
            Assert.Equal("Test caption", new LocalizedCategoryAttribute("Caption", typeof(TestStrings)).Category);
        }

        /// <summary>
        /// This target's From and To set the range the proxy maps into. Its Progress is fixed at 0,
        /// so the 25 asserted below must come from the proxy's own calculation.
        /// </summary>
        private class ProgressTarget : IProgressCallback
        {
            public string Status { get; set; }
            public string Title { get; set; }
            public string Text { get; set; }
            public double From { get; set; }
            public double To { get; set; }
            public double Position { get; set; }
            public double Progress => 0;
            public ICancellable Cancellable { get; set; }
        }

        [Fact]
        public void ProgressProxy_ForwardsAndCancelsOnce()
        {
            // With no target set, the proxy drops Position (it reads back 0) and Cancel returns
            // false.
            var proxy = new ProgressCallbackProxy(null);
            proxy.Position = 5;
            Assert.Equal(0, proxy.Position);
            Assert.False(proxy.Cancel());

            int cancels = 0;
            var target = new ProgressTarget { From = 10, To = 30, Cancellable = new CancellableImpl(() => cancels++) };
            proxy.ProxyCallback = target;
            proxy.Position = 15;
            // Position 15 lies a quarter of the way from 10 to 30, since (15 − 10) / (30 − 10) =
            // 0.25, which gives 25.
            Assert.Equal(25, proxy.Progress);
            Assert.True(proxy.Cancel());
            // A second Cancel must not call the cancellable again, so the counter stays at 1.
            proxy.Cancel();
            Assert.True(proxy.IsCancelled());
            Assert.Equal(1, cancels);
        }

        [Fact]
        public void ReplaceArgs_KeepNewAndOldItems()
        {
            var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, "new", "old", 0);
            // A Replace change has to keep both its new and its old item after translation.
            var args = new EvtMethodCaller().TranslateToCollectionChangedExtended(e, "id", "Items");
            Assert.Equal("new", args.NewItems[0]);
            Assert.Equal("old", args.OldItems[0]);
        }

        public class ItemsHolder
        {
            /// <summary>
            /// The list has only a getter, so processing an event must change this existing
            /// instance in place.
            /// </summary>
            public List<string> Items { get; } = new List<string> { "a", "b", "c" };
        }

        [Fact]
        public void CollectionRemoveAndMove_ReachTheReceiverAsSuch()
        {
            // Reading TestHost.Environment brings up the shared test host before any events are
            // sent.
            var env = Tests.Host.TestHost.Environment;
            Solrovan.Events.IEvent fired = null;
            // This sender id matches the filter in the Subscribe call below, so the receiver only
            // gets events from this caller.
            var caller = new EvtMethodCaller("sdk-collection-sender");
            var holder = new ItemsHolder();
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                var receiver = new DelegateEventReceiver(e => { fired = e; done.Set(); return null; });
                receiver.Subscribe(EvtMethodCaller.EvtName, null, "sdk-collection-sender", null);
                Action<NotifyCollectionChangedEventArgs> send = e =>
                {
                    // The signal is reset before each send, so the wait that follows can only be
                    // satisfied by the event for this change.
                    done.Reset();
                    caller.OnCollectionChanged(null, caller.TranslateToCollectionChangedExtended(e, "holder", "Items"));
                    Assert.True(done.Wait(10000));
                    // The resolver maps every id to holder, so the received event is applied to
                    // holder's list.
                    new EvtMethodCaller().ProcessEvent(fired, id => holder);
                };
                send(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, "b", 1));
                Assert.Equal(new[] { "a", "c" }, holder.Items);
                // The move from index 0 to index 1 is only checked to keep the count at 2, not for
                // the resulting order.
                send(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, "a", 1, 0));
                Assert.Equal(2, holder.Items.Count);
                send(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, "d", 2));
                Assert.Equal(new[] { "a", "c", "d" }, holder.Items);
                // The receiver is disconnected while still inside the using block, before the wait
                // handle its callback sets is disposed.
                receiver.Disconnect();
            }
        }
    }

    public class TestStrings { }
}
