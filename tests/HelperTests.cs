/*
 * Exercises the game's helper code through its public calls and checks exact outputs, so the
 * expected strings and numbers also record formats and edge rules. It covers JSON writing and
 * parsing, string and byte encryption, binary encoding, UI text lookup, events and fixed-point
 * maths. Most facts build their own inputs in memory. The last fact loads the game into a separate
 * load context and reaches the engine host, the scene builder and the manager only by reflection.
 * It drives frames one at a time, then unloads the context so the statics go with it.
 */
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using epoch;
using XOR;

// The helper calls the code offers, called as the code would, and the rules they rest on.
public class HelperTests
{
    /// <summary>
    /// JsonHelper works on public fields here. The expected text shows them in declaration order,
    /// an unset string as null and an unset float as 0.
    /// </summary>
    [Serializable]
    public class Score { public int id; public string name; public float value; }

    [Fact]
    public void JsonHelperWritesAndReadsArraysOfSerializableObjects()
    {
        // The array is written wrapped in an object under an items key, as the expected text
        // shows.
        string json = JsonHelper.ToJson(new[] { new Score { id = 1, name = "a", value = 1.5f }, new Score { id = 2 } });
        Assert.Equal("{\"items\":[{\"id\":1,\"name\":\"a\",\"value\":1.5},{\"id\":2,\"name\":null,\"value\":0}]}", json);
        Score[] back = JsonHelper.FromJson<Score>(json);
        Assert.Equal((2, "a", 1.5f, 2), (back.Length, back[0].name, back[0].value, back[1].id));
        // The second ToJson argument is passed true. Whatever that changes in the text, reading it
        // back must give the same ints.
        Assert.Equal(new[] { 3, 4 }, JsonHelper.FromJson<int>(JsonHelper.ToJson(new[] { 3, 4 }, true)));
    }

    [Fact]
    public void JSONparserGivesTokensByDepthAndKeyAndAKVListThatDumps()
    {
        List<string> tokens = new List<string>();
        Assert.True(JSONparser.Parse("{\"a\":\"\", \"b\":{\"c\":12}, \"d\":[{\"e\":\"\\u00e9\\n\\\"\"}]}", (depth, key, value, args) => tokens.Add(depth + " " + key + "=" + value)));
        Assert.Equal(new[] { "0 ={", "1 a=", "1 b={", "2 c=12", "1 c=}", "1 d=[", "2 ={", "3 e=é\n\"", "2 e=}", "1 =]", "0 d=}" }, tokens);
        Assert.False(JSONparser.Parse("{\"a\":{\"b\":1}", (depth, key, value, args) => { }));   // left open
        tokens.Clear();
        // Numbers and strings inside an array come one level below it, each with an empty key.
        JSONparser.Parse("{\"n\":[1, \"x\"]}", (depth, key, value, args) => tokens.Add(depth + " " + key + "=" + value));
        Assert.Equal(new[] { "0 ={", "1 n=[", "2 =1", "2 =x", "1 =]", "0 n=}" }, tokens);   // plain values in an array

        // The one-argument Parse builds a KVList tree. The root holds one entry whose value is the
        // top array, whose list holds one KVList per object, with values kept as strings such as
        // "6" and "".
        JSONparser.KVList root = JSONparser.Parse("[{\"id\":\"6\",\"name\":\"\"},{\"id\":\"2\"}]");
        JSONparser.KVList list = (JSONparser.KVList)Assert.Single(root.list).value;
        Assert.Equal(2, list.list.Count);
        JSONparser.KVList first = (JSONparser.KVList)list.list[0].value;
        Assert.Equal(new[] { "id=6", "name=" }, first.list.Select(p => p.key + "=" + p.value));

        // Dump prints to Console. Output is captured in a StringWriter and restored in finally, so
        // a failing Dump cannot leave later output going into it.
        TextWriter console = Console.Out;
        StringWriter dump = new StringWriter();
        try { Console.SetOut(dump); JSONparser.Dump(root); }
        finally { Console.SetOut(console); }
        int at = 0;   // in order, whatever other tests print meanwhile
        // Each pair is expected as "key = ", a newline, the value and a newline. An empty value
        // gives two newlines in a row.
        foreach (string line in new[] { "id = \n6\n", "name = \n\n", "id = \n2\n" })
            Assert.True((at = dump.ToString().IndexOf(line, at)) >= 0, line);
    }

    [Fact]
    public void UtilityEncryptsStringsWithDESAndAESAndDecryptsThemBack()
    {
        // Mixing ASCII with non-ASCII characters makes the round trip cover more than single-byte
        // text.
        string text = "hint 5 한글";
        string des = Utility.Encrypt(text);
        Assert.NotEqual(text, des);
        Assert.Equal(des, Utility.Encrypt(text));   // fixed key and IV
        Assert.Equal(text, Utility.Decrypt(des));

        // A 32-character key selects the keyed overload. Decrypting with another key of the same
        // length must throw rather than return wrong text.
        string key = "0123456789abcdef0123456789abcdef", aes = Utility.Encrypt(text, key);
        Assert.Equal(text, Utility.Decrypt(aes, key));
        // Empty input encrypts to empty and null decrypts to empty, neither throwing.
        Assert.Equal("", Utility.Encrypt("", key));
        Assert.Equal("", Utility.Decrypt(null, key));
        Assert.ThrowsAny<CryptographicException>(() => Utility.Decrypt(aes, "fedcba9876543210fedcba9876543210"));
    }

    [Fact]
    public void XOREncryptionAddsTheKeyLengthAndDecryptsEveryByteBack()
    {
        byte[] key = Encoding.UTF8.GetBytes("key"), data = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        byte[] secret = XOREncryption.Encrypt(data, key);
        // Each byte becomes data XOR key[i % 3] plus the key length 3. Byte 0 is 0 ^ 'k' + 3, byte
        // 1 is 1 ^ 'e' + 3, and byte 255 uses 'k' again because 255 % 3 = 0. All 256 values are
        // used, so sums that wrap past 255 must decrypt too.
        Assert.Equal(new byte[] { (byte)('k' + 3), (byte)(1 ^ 'e') + 3, (byte)((255 ^ 'k') + 3) }, new[] { secret[0], secret[1], secret[255] });
        Assert.Equal(data, XOREncryption.Decrypt(secret, key));
    }

    [Fact]
    public void BinaryEncoderAndDecoderRoundTripEveryFieldType()
    {
        MemoryStream stream = new MemoryStream();
        BinaryEncoder encoder = new BinaryEncoder(stream);
        encoder.Encode('한'); encoder.Encode(0.1f); encoder.Encode(-7); encoder.Encode((ushort)65535); encoder.Encode(new byte[] { 1, 2, 3 });
        // The char takes 2 bytes, the float 4, the int 4, the ushort 2 and the array its 3 bytes,
        // so a byte array is written bare with no length in front.
        Assert.Equal(2 + 4 + 4 + 2 + 3, stream.Length);

        BinaryDecoder decoder = new BinaryDecoder(new MemoryStream(stream.ToArray()));
        byte[] bytes = new byte[3];
        // Using & instead of && runs every Decode even after a false. It also leaves every out
        // variable definitely assigned for the check below.
        Assert.True(decoder.Decode(out char c) & decoder.Decode(out float f) & decoder.Decode(out int i) & decoder.Decode(out ushort u16)
            & decoder.Decode(bytes));
        Assert.Equal(('한', 0.1f, -7, (ushort)65535), (c, f, i, u16));
        Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
        // Reading past the end returns false and sets the out value to 0.
        Assert.False(decoder.Decode(out int more));
        Assert.Equal(0, more);
    }

    [Fact]
    public void TableTextReplacesPairsInOrderAndAnswersAnUnknownIdWithTheId()
    {
        // The id is followed by find/replace pairs applied in order. In the next call {Level}
        // becomes {n} and then {n} becomes 3, so a later pair sees earlier results.
        Assert.Equal("A new daily mission is open: Easy!", TableText.Get.GetUIText("NewDailyMission", "{Level}", "Easy"));
        Assert.Equal("A new daily mission is open: 3!", TableText.Get.GetUIText("NewDailyMission", "{Level}", "{n}", "{n}", "3"));
        Assert.Equal("A new daily mission is open: {Level}!", TableText.Get.GetUIText("NewDailyMission", "{Level}"));   // odd: logged, skipped
        // An unknown id comes back as itself, with no pair applied.
        Assert.Equal("NoSuchText", TableText.Get.GetUIText("NoSuchText", "{Level}", "Easy"));
        Assert.Equal("", TableText.Get.GetUIText(""));
    }

    [Fact]
    public void EventManagerFindsEventsByExactName()
    {
        // The match is exact and case-sensitive; anything else maps to None.
        Assert.Equal(GameEventType.RewardedVideoAD, EventManager.GetGameEventFromString("RewardedVideoAD"));
        Assert.Equal(GameEventType.None, EventManager.GetGameEventFromString("rewardedvideoad"));
        Assert.Equal(GameEventType.None, EventManager.GetGameEventFromString("NoSuchEvent"));
    }

    /// <summary>
    /// Counts its calls and runs an optional hook inside its own handling, so a test can change the
    /// queue in the middle of a send.
    /// </summary>
    class Listener : IEventListener
    {
        public Action<Listener> onEvent;
        public int count;
        public void OnHandleEvent(GameEventType type, object[] args) { count++; onEvent?.Invoke(this); }
    }

    [Fact]
    public void EventQueueRemovesListenersOfATypeAndOnesAddedAndRemovedDuringASend()
    {
        EventQueue<GameEventType, object[], IEventListener> queue = new EventQueue<GameEventType, object[], IEventListener>();
        Listener sender = new Listener(), late = new Listener();
        // During the first send the hook adds late and removes it again. Late's count stays 0, so
        // it is called neither in that send nor in the second.
        sender.onEvent = l => { queue.AddEventListener(late); queue.RemoveEventListener(late); };
        queue.AddEventListener(sender);
        queue.SendEvent(GameEventType.None, null);
        sender.onEvent = null;
        queue.SendEvent(GameEventType.None, null);
        Assert.Equal((2, 0), (sender.count, late.count));
        // Remove takes a Type and drops the listeners of that type.
        queue.Remove(typeof(Listener));
        Assert.False(queue.Contains(sender));
    }

    [Fact]
    public void FixedPointTruncatesTowardZeroKeepsSignsAndParsesOnlyNumbers()
    {
        // -1 / 3 truncates toward zero to -0.33, not -0.34.
        Assert.Equal("-0.33", (FixedPoint.MinusOne / FixedPoint.From(3)).ToString());
        // 0.05 * 0.05 = 0.0025 is below the 0.01 step, so it truncates to zero.
        Assert.Equal(FixedPoint.Zero, FixedPoint.Parse("0.05") * FixedPoint.Parse("0.05"));
        Assert.Equal("2.25", FixedPoint.Parse("-1.5").Square().ToString());
        Assert.Equal("-2.75", (FixedPoint.Parse("-1.5") - FixedPoint.Parse("1.25")).ToString());
        Assert.True(FixedPoint.Parse("-0.5") < FixedPoint.Zero && FixedPoint.Parse("-0.5") > FixedPoint.MinusOne);
        // RawValue is the number times 100. 1.999 loses its third decimal to give 199, and "1."
        // with no fraction gives 100.
        Assert.Equal(new[] { -150, -50, 199, 200, 100 }, new[] { "-1.5", "-0.5", "1.999", "2", "1." }.Select(s => FixedPoint.Parse(s).RawValue));
        // A second dot gives Zero without throwing, while letters in either part throw
        // FormatException.
        Assert.Equal(FixedPoint.Zero, FixedPoint.Parse("1.2.3"));
        Assert.Throws<FormatException>(() => FixedPoint.Parse("abc"));
        Assert.Throws<FormatException>(() => FixedPoint.Parse("1.x"));
    }

    // Nothing a user does calls GameManager.OnRestartApplication, and the game and the engine stand-in keep static state:
    // the game runs here in a load context of its own, with fresh statics that go with it.
    [Fact]
    public void RestartApplicationStartsOverAtTheIntroFromWhatWasSaved()
    {
        PlayerRun.OwnGame game = new PlayerRun.OwnGame();
        using (game.EnterContextualReflection())
        {
            // Types are fetched by assembly and full name through game.Get, so every call reaches
            // the context's own copies.
            Type host = game.Get("Stubs", "UnityEngine.EngineHost");
            string prefs = PlayerRun.NewPrefs();
            // The host reads its resources root and prefs file from static fields, set before the
            // scene is built.
            host.GetField("ResourcesRoot").SetValue(null, Path.Combine(PlayerRun.Root, "Resources"));
            host.GetField("PrefsFile").SetValue(null, prefs);
            // BuildMainScene is private and static, hence the NonPublic and Static flags.
            game.Get("Player", "Program").GetMethod("BuildMainScene", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            void Run(int frames) { while (frames-- > 0) host.GetMethod("Step").Invoke(null, null); }
            // Fetched anew on each use because a restart leaves Get null until the next frame
            // brings a new manager.
            dynamic Manager() => game.Get("Game", "GameManager").GetProperty("Get").GetValue(null);
            string Shown()
            {
                // Lists the active children of the centre anchor in order, joined by commas.
                dynamic anchor = game.Get("Stubs", "UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "UI Root/Anchor_center" });
                List<string> names = new List<string>();
                for (int i = 0; i < anchor.transform.childCount; i++)
                    if (anchor.transform.GetChild(i).gameObject.activeInHierarchy) names.Add((string)anchor.transform.GetChild(i).name);
                return string.Join(",", names);
            }

            Run(300);
            Assert.Equal("UI_SelectGroup,UI_Tutorial", Shown());
            // Group 1 is saved, group 2 only changed in memory. Afterwards only Group 1 is among
            // the keys, so the restart reads the prefs file back.
            Manager().playerInfo.stageClearList["Stage_Group_1"] = new List<int> { 1 };
            Manager().SavePlayerInfo();
            Manager().playerInfo.stageClearList["Stage_Group_2"] = new List<int> { 1 };   // not saved
            Manager().OnRestartApplication();
            Assert.Null(Manager());
            Run(1);
            Assert.Equal("UI_Intro", Shown());
            Run(300);
            Assert.Equal("UI_SelectGroup,UI_Attendance", Shown());   // the tutorial still counts as running (TutorialManager outlives the restart), so it does not start again
            Assert.Equal(new[] { "Stage_Group_1" }, ((Dictionary<string, List<int>>)Manager().playerInfo.stageClearList).Keys);
            File.Delete(prefs);
        }
        // Unloading after the scope ends lets the context and its statics be collected.
        game.Unload();
    }
}
