/*
 * Checks the wrapper collections: a map from String to RemoteLogClient levels, plus vectors of
 * String and of byte vectors.
 */
using System.Collections.Generic;
using RennoVio;
using Xunit;

namespace Tests.RennoVio
{
    public class BindingTests
    {
        [Fact]
        public void RemoteLogLevelMapHoldsWhatIsSet()
        {
            // Keys match by content, since a fresh String with the same text finds the entry. Add
            // refuses a duplicate with ArgumentException, the indexer adds or replaces, and
            // reading an absent key throws KeyNotFoundException.
            var levels = new Map_String_RemoteLogClientLevel();
            levels.Add(new String("network"), RemoteLogClient.Level.Warning);
            levels[new String("auth")] = RemoteLogClient.Level.Debug;
            levels[new String("network")] = RemoteLogClient.Level.Error;
            Assert.Throws<System.ArgumentException>(() => levels.Add(new String("auth"), RemoteLogClient.Level.Info));
            Assert.Throws<KeyNotFoundException>(() => levels[new String("store")]);

            Assert.Equal(2, levels.Count);
            Assert.True(levels.ContainsKey(new String("auth")));
            Assert.Equal(RemoteLogClient.Level.Error, levels[new String("network")]);
            var seen = new List<string>();
            // Enumeration yields auth before network, although network was added first, so the
            // order is not insertion order.
            foreach (KeyValuePair<String, RemoteLogClient.Level> pair in levels) seen.Add(pair.Key.getTextUtf8() + "=" + pair.Value);
            Assert.Equal(new[] { "auth=Debug", "network=Error" }, seen);

            Assert.True(levels.Remove(new String("auth")));
            Assert.False(levels.Remove(new String("auth")));
            Assert.False(levels.ContainsKey(new String("auth")));
            Assert.Single(levels);
            levels.Dispose();
        }

        [Fact]
        public void VectorsHoldWhatIsPutInThem()
        {
            // On an empty vector data() gives null; otherwise data() is the first element, and
            // dataAt past the end gives null rather than throwing.
            var names = new Vector_String();
            Assert.Null(names.data());
            names.Add(new String("alpha"));
            names.Add(new String("beta"));
            Assert.Equal("alpha", names.data().getTextUtf8());
            Assert.Equal("beta", names.dataAt(1).getTextUtf8());
            Assert.Null(names.dataAt(2));

            // The size argument creates two empty inner vectors, each reachable by index but with
            // null data.
            var buffers = new Vector_Vector_uint8(2);
            Assert.NotNull(buffers.dataAt(1));
            Assert.Null(buffers.dataAt(1).data());
            Assert.Null(buffers.dataAt(2));
        }
    }
}
