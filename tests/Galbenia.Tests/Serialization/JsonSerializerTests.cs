/*
 * A HashObject and a plain object are serialized to JSON and read back as IHashObject. The tests
 * check string escapes, nested lists, dates, number kinds, null entries, and which members an
 * object contributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Serialization;
using Galbenia.Serialization.Json;
using Xunit;

namespace Galbenia.Tests.Serialization
{
    public class JsonSerializerTests
    {
        [Fact]
        public void HashObjectRoundTripKeepsListsDatesNumbersAndNull()
        {
            DateTime made = new DateTime(2024, 2, 29, 18, 30, 15, 250);
            // Keys and values are paired in order, and the last key, note, holds null.
            var data = new HashObject(new[] { "rows", "made", "count", "price", "note" },
                new List<object> { new HashObject("name", "Tea \"green\"\n"), new[] { 1, 2 } }, made, 7, 12.50m, null);

            string json = JavaScriptSerializer.SerializeInternal(data);
            IHashObject back = JavaScriptSerializer.CreateInstance().Deserialize<IHashObject>(json);

            Assert.Contains("\"made\":\"\\/Date(", json);
            IList rows = (IList)back["rows"];
            Assert.Equal("Tea \"green\"\n", ((IHashObject)rows[0])["name"]);
            // The int array comes back as object[].
            Assert.Equal(new object[] { 1, 2 }, rows[1]);
            // DateTime equality ignores Kind and compares ticks, so this checks that milliseconds
            // survive the round trip.
            Assert.Equal(made, back["made"]);
            Assert.Equal(7, back["count"]);
            Assert.Equal(12.50m, back["price"]);
            // A key whose value is null is still written and read back.
            Assert.True(back.ContainsKey("note"));
            Assert.Null(back["note"]);
        }

        /// <summary>
        /// The Control getter throws, so serialization succeeds only if ScriptIgnore keeps the
        /// serializer from reading it.
        /// </summary>
        private class Node
        {
            public string Name = "a";
            public int Level { get; set; }
            [ScriptIgnore]
            public object Control { get { throw new InvalidOperationException(); } }
        }

        [Fact]
        public void ObjectsGiveTheirPublicFieldsAndPropertiesSkippingScriptIgnore()
        {
            JavaScriptSerializer serializer = JavaScriptSerializer.CreateInstance();
            IHashObject back = serializer.Deserialize<IHashObject>(serializer.Serialize(new Node { Level = 3 }));

            // A count of 2 shows that only Name and Level were written.
            Assert.Equal(2, back.Count);
            Assert.Equal(3, back["Level"]);
            Assert.Equal("a", back["Name"]);
        }
    }
}
