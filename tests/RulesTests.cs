/*
 * Checks the game's data and number helpers inside the test process. The DB_* table lists go
 * through BinaryEncoder and BinaryDecoder and must come back equal, and a cut-short stream must
 * make Decode return false. JSONObject must read nested values and print compact JSON that parses
 * back to the same text. FixedPoint must keep values as integers scaled by 100. The shared Encode
 * helper also checks that each table's GetSize matches the bytes it actually wrote.
 */
using System.Collections;
using System.IO;
using db;
using MellaNix;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Encodes into a fresh in-memory stream and returns the bytes. Along the way it asserts that
    /// Encode reports success and that GetSize predicts the exact byte count, so every round trip
    /// here also tests the size calculation.
    /// </summary>
    static byte[] Encode(IDatabase table)
    {
        MemoryStream stream = new MemoryStream();
        Assert.True(table.Encode(new BinaryEncoder(stream)));
        Assert.Equal(table.GetSize(), (uint)stream.Length);
        return stream.ToArray();
    }

    [Fact]
    public void TableListsRoundTripThroughBinaryCodec()
    {
        DB_StageList stages = new DB_StageList();
        // The first row sets every field, including a non-default enum and a negative hintCount,
        // so each field's encoding is exercised. The second row leaves most fields at their
        // defaults and has an empty prefabName.
        stages.items.Add(new DB_Stage { number = 1, groupType = GroupType.Stage_Group_3, groupIndex = 7, prefabName = "Board_01", hintCount = -2 });
        stages.items.Add(new DB_Stage { number = 2, prefabName = "" });
        DB_StageList stagesBack = new DB_StageList();
        Assert.True(stagesBack.Decode(new BinaryDecoder(new MemoryStream(Encode(stages)))));
        Assert.Equal(2, stagesBack.items.Count);
        DB_Stage s = stagesBack.items[0];
        Assert.Equal((1, GroupType.Stage_Group_3, 7, "Board_01", -2), (s.number, s.groupType, s.groupIndex, s.prefabName, s.hintCount));
        Assert.Equal("", stagesBack.items[1].prefabName);

        DB_UITextList texts = new DB_UITextList();
        texts.general.Add(new DB_UIText { id = "Shop", text = "상점 \"é\"" });
        DB_UITextList textsBack = new DB_UITextList();
        Assert.True(textsBack.Decode(new BinaryDecoder(new MemoryStream(Encode(texts)))));
        Assert.Equal(("Shop", "상점 \"é\""), (textsBack.general[0].id, textsBack.general[0].text));
        // The expected size adds up to 22 bytes. The 2 * 6 term matches the six characters of the
        // Korean-and-accent text, and the 4 matches the four characters of the id.
        Assert.Equal(2u + 2 + 4 + 2 + 2 * 6, texts.GetSize());
    }

    [Fact]
    public void ShortReadFailsWithoutThrowing()
    {
        DB_StageList stages = new DB_StageList();
        stages.items.Add(new DB_Stage { number = 1, prefabName = "Board_01" });
        byte[] bytes = Encode(stages);
        // Every prefix of the encoding must fail to decode, from zero bytes up to one byte short
        // of the whole.
        for (int cut = 0; cut < bytes.Length; cut++)
            Assert.False(new DB_StageList().Decode(new BinaryDecoder(new MemoryStream(bytes, 0, cut))));

        MemoryStream stream = new MemoryStream();
        // Only a two-byte ushort is written, and an int is then read from it. There are too few
        // bytes, so Decode must return false and leave the out value at 0.
        new BinaryEncoder(stream).Encode((ushort)5);
        BinaryDecoder decoder = new BinaryDecoder(new MemoryStream(stream.ToArray()));
        int value;
        Assert.False(decoder.Decode(out value));
        Assert.Equal(0, value);
    }

    [Fact]
    public void JSONObjectReadsNestedValuesAndWritesThemBack()
    {
        // The input covers an exponent number (-2.5e1 is -25), both booleans, a string holding a
        // $, an array mixing an object and an escaped string, a null inside a nested array, and an
        // empty object.
        string text = "{\"callback_num\": 3, \"ok\": true, \"no\": false, \"price\": \"$1.99\", \"x\": -2.5e1,"
            + " \"result\": [{\"iapsku\": \"hint_5\", \"tags\": [1, null]}, \"a\\\"b\"], \"empty\": {}}";
        JSONObject json = new JSONObject(text);
        Assert.Equal(3, (int)json.GetField("callback_num").n);
        Assert.Equal(-25f, json.GetField("x").n);
        Assert.True(json.GetField("ok").b);
        Assert.False(json.GetField("no").b);
        Assert.Equal("$1.99", json.GetField("price").str);
        Assert.Null(json.GetField("missing"));
        Assert.Null(json.GetField("price").list);

        ArrayList result = json.GetField("result").list;
        Assert.Equal(2, result.Count);
        // Array elements print back as JSON, so an element can be parsed again from its ToString.
        JSONObject item = new JSONObject(result[0].ToString());
        Assert.Equal("hint_5", item.GetField("iapsku").str);
        Assert.Equal(2, item.GetField("tags").list.Count);
        // ToString of a string element keeps its quotes and backslash escape, while str holds the
        // unescaped text.
        Assert.Equal("\"a\\\"b\"", result[1].ToString());
        Assert.Equal("a\"b", ((JSONObject)result[1]).str);

        // The printed form is compact, with no spaces after colons or commas, and -2.5e1 comes out
        // as -25. Parsing that output prints it identically again.
        string back = "{\"callback_num\":3,\"ok\":true,\"no\":false,\"price\":\"$1.99\",\"x\":-25,"
            + "\"result\":[{\"iapsku\":\"hint_5\",\"tags\":[1,null]},\"a\\\"b\"],\"empty\":{}}";
        Assert.Equal(back, json.ToString());
        Assert.Equal(back, new JSONObject(back).ToString());
    }

    [Fact]
    public void FixedPointConvertsThroughMathiAtScale100()
    {
        // RawValue is the value times 100: 0.29 gives 29 and -1.5 gives -150.
        Assert.Equal(29, new FixedPoint(0.29f).RawValue);
        Assert.Equal(-150, new FixedPoint(-1.5f).RawValue);
        Assert.Equal(-29, new FixedPoint(-0.29f).RawValue);
        // 1.999 times 100 is 199.9, and the expected 200 shows that conversion from float rounds
        // to the nearest step; the negative case mirrors it.
        Assert.Equal(200, new FixedPoint(1.999f).RawValue);
        Assert.Equal(-200, new FixedPoint(-1.999f).RawValue);
        Assert.Equal(-1.25f, FixedPoint.FromRawValue(-125).ToFloat());
        // ToInt drops the fraction toward zero, so raw -199 (-1.99) gives -1 and raw 199 gives 1,
        // unlike the rounding from float.
        Assert.Equal(-1, FixedPoint.FromRawValue(-199).ToInt());
        Assert.Equal(1, FixedPoint.FromRawValue(199).ToInt());

        Assert.Equal("-3.00", (new FixedPoint(1.5f) * FixedPoint.From(-2)).ToString());
        Assert.Equal("-0.05", FixedPoint.From(0, 0, -5).ToString());
        // One divided by three is raw 100 / 3 = 33, printed as 0.33.
        Assert.Equal("0.33", (FixedPoint.One / FixedPoint.From(3)).ToString());
        // The square root of 2 lands on raw 141. Mathi.Sqrt is an integer square root rounded
        // down, so 15 gives 3 and 16 gives 4.
        Assert.Equal("1.41", FixedPoint.Two.SquareRoot().ToString());
        Assert.Equal(3u, Mathi.Sqrt(15));
        Assert.Equal(4u, Mathi.Sqrt(16));
        // Parse reads decimal text onto the same scale of 100, including a negative value with a
        // zero whole part.
        Assert.Equal(150, FixedPoint.Parse("1.5").RawValue);
        Assert.Equal(-5, FixedPoint.Parse("-0.05").RawValue);
    }
}
