// The table maker: encodes tools/tables/*.txt through the game's own db/DB_* classes into
// Resources/DataTable/<Name>_Database.bytes (encrypted with TableLoader's key), and serializes the
// layouts of tools/boards/boards.txt as the game's BoardInfo into Resources/Board/<name>.bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

// Walks up from the current directory until tools/tables exists. GetDirectoryName returns null at
// the filesystem root, which then throws.
string root = Directory.GetCurrentDirectory();
while (!Directory.Exists(Path.Combine(root, "tools", "tables"))) root = Path.GetDirectoryName(root) ?? throw new Exception("run inside the repository");
string Src(string p) => Path.Combine(root, "tools", p);
// Tab-separated rows; '#' lines and blank lines are skipped.
List<string[]> Rows(string p) => File.ReadAllLines(Src(p)).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).ToList();
// Reaches the game's assembly through TableLoader, so that the DB_* types can be looked up by
// name.
Assembly game = typeof(TableLoader).Assembly;
// Reads TableLoader's private static key by reflection, so the written files are encrypted with
// the key the loader uses.
byte[] key = (byte[])typeof(TableLoader).GetField("encryptKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

// Each file holds its lists in the order its Table* reader decodes them.
var tables = new (string name, string[] lists)[] {
    ("Settings", new[] { "GlobalSettings", "ClientSettings" }), ("UIText", new[] { "UIText" }),
    ("Stage", new[] { "Stage", "StageGroup" }), ("Tutorial", new[] { "Tutorial" }), ("Shop", new[] { "Shop" }),
    ("Achievement", new[] { "Achievement" }), ("DailyMission", new[] { "DailyMission", "DailyMissionGroup" }) };
Directory.CreateDirectory(Path.Combine(root, "Resources", "DataTable"));
foreach (var (name, lists) in tables)
{
    var ms = new MemoryStream();
    var encoder = new BinaryEncoder(ms);
    foreach (string l in lists)
    {
        // Type names are built from the list name: Stage gives db.DB_StageList for the list and
        // db.DB_Stage for a row.
        var list = (IDatabase)Activator.CreateInstance(game.GetType("db.DB_" + l + "List"));
        // The UIText list keeps its rows in general; every other list keeps them in items.
        var items = (IList)list.GetType().GetProperty(l == "UIText" ? "general" : "items").GetValue(list);
        Type rowType = game.GetType("db.DB_" + l);
        var rows = Rows("tables/" + l + ".txt");
        // The first row of each file is a header naming the row's properties; the rows after it
        // are data.
        foreach (var cells in rows.Skip(1))
        {
            object row = Activator.CreateInstance(rowType);
            for (int i = 0; i < rows[0].Length; i++)
            {
                PropertyInfo p = rowType.GetProperty(rows[0][i]) ?? throw new Exception(l + ": no field " + rows[0][i]);
                // A row with fewer cells than the header gets an empty string for each missing
                // trailing cell.
                string v = i < cells.Length ? cells[i] : "";
                // Enums parse by name, strings pass through unchanged, and other types go through
                // Convert.ChangeType with the invariant culture, so decimal points read the same
                // on any machine.
                p.SetValue(row, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, v) : p.PropertyType == typeof(string) ? v : Convert.ChangeType(v, p.PropertyType, CultureInfo.InvariantCulture));
            }
            items.Add(row);
        }
        // All lists of one file go through the same encoder, so they sit back to back in a single
        // stream.
        if (!list.Encode(encoder)) throw new Exception(l + ": encoding failed");
    }
    // The whole stream is XOR-encrypted with the key before it is written.
    File.WriteAllBytes(Path.Combine(root, "Resources", "DataTable", name + "_Database.bytes"), XOR.XOREncryption.Encrypt(ms.ToArray(), key));
    Console.WriteLine("DataTable/" + name + "_Database");
}

// Boards. Cells are 100 units apart (the TileContainer sprite is 102 wide, less its 2-unit overlap);
// the answer grid is centred on Answer, the example sits above it, the blocks' tray below, all at scale 1.
const float Cell = 100, AnswerY = 60;
// Each blocks.txt row is a name, then space-separated x,y offsets; "0,0 1,0" becomes
// [[0,0],[1,0]].
var shapes = Rows("boards/blocks.txt").ToDictionary(r => r[0], r => r[1].Split(' ').Select(t => t.Split(',').Select(int.Parse).ToArray()).ToArray());
var daily = Rows("tables/DailyMission.txt").Skip(1).Select(r => r[0]).ToHashSet();
// Every stage board and daily board named in the tables must be built. Names are removed as their
// boards are written, and any left over fail at the end.
var stages = Rows("tables/Stage.txt").Skip(1).Select(r => r[3]).Concat(daily).ToHashSet();
Directory.CreateDirectory(Path.Combine(root, "Resources", "Board"));
// Old board files are deleted first, so layouts dropped from boards.txt do not remain.
foreach (string old in Directory.GetFiles(Path.Combine(root, "Resources", "Board"), "*.bytes")) File.Delete(old);
foreach (var r in Rows("boards/boards.txt"))
{
    string name = r[0];
    int rows = int.Parse(r[1]), cols = int.Parse(r[2]);
    int layoutRows = daily.Contains(name) ? 6 : rows;   // a daily grid is drawn anew, up to 6 rows
    // The example scale shrinks as rows grow: 3 rows give 0.8, 4 give 0.6, 5 give 0.5, and
    // anything else (a daily board's 6 included) gives 0.4.
    float scale = layoutRows switch { 3 => 0.8f, 4 => 0.6f, 5 => 0.5f, _ => 0.4f };
    // With 4 layout rows and scale 0.6, fExamplePosY = 60 + 200 + 60 + 120 = 440 and fBlockPosY =
    // 60 - 200 - 150 = -290.
    var b = new BoardInfo { nRow = rows, nColumn = cols, fExampleScaleX = scale, fExampleScaleY = scale, fAnswerPosY = AnswerY,
        fExamplePosY = AnswerY + layoutRows * Cell / 2 + 60 + layoutRows * Cell * scale / 2, fBlockPosY = AnswerY - layoutRows * Cell / 2 - 1.5f * Cell };
    // One list per grid cell, holding the images of every block that covers that cell.
    var stack = Enumerable.Range(0, rows * cols).Select(_ => new List<string>()).ToArray();
    var row = new List<TileInfo>();
    int x = 0, top = 0, rowHeight = 0;
    // x ends one free cell past the row's last block, so the shift is half the row's span. One
    // block 3 wide leaves x = 4 and a shift of 100, putting its cells at -100, 0 and 100.
    void CentreRow() { foreach (var t in row) t.fTilePostionX -= (x - 2) * Cell / 2; row.Clear(); }
    foreach (string field in r.Skip(3))
    {
        string[] f = field.Split(' ');
        int[][] shape = shapes[f[0]];
        // The cell index runs row by row: cell 7 with 4 columns is row 1, column 3. Each offset
        // then adds o[0] to the column and o[1] to the row.
        int cell = int.Parse(f[2]);
        // A block may appear only once per board.
        if (b.listTileInfo.Any(t => t.strTileName == f[0])) throw new Exception(name + ": " + f[0] + " twice");
        foreach (var o in shape)
        {
            int rr = cell / cols + o[1], cc = cell % cols + o[0];
            if (rr < 0 || rr >= rows || cc < 0 || cc >= cols) throw new Exception(name + ": " + field + " leaves the grid");
            stack[rr * cols + cc].Add(f[1]);
        }
        b.listAnswerHint.Add(new AnswerHint { strTile = f[0], strTileName = f[1], strAnswerPostion = "TileContainer_" + cell });
        // The tray: blocks left to right in rows at most 9 cells wide, one free cell between blocks and rows.
        int minX = shape.Min(o => o[0]), width = shape.Max(o => o[0]) - minX + 1, height = shape.Max(o => o[1]) + 1;
        // A new tray row starts when the next block would pass 9 cells, unless the row is still
        // empty, so a block wider than 9 still gets placed alone.
        if (x > 0 && x + width > 9) { CentreRow(); top += rowHeight + 1; x = rowHeight = 0; }
        // Subtracting minX puts the block's leftmost cell at the current x.
        var tile = new TileInfo { strTileName = f[0], strTileImageName = f[1], fTilePostionX = (x - minX) * Cell, fTilePostionY = -top * Cell, fTileScaleX = 1, fTileScaleY = 1 };
        b.listTileInfo.Add(tile);
        row.Add(tile);
        x += width + 1;
        rowHeight = Math.Max(rowHeight, height);
    }
    CentreRow();
    for (int i = 0; i < stack.Length; i++)
    {
        // At most two images may cover a cell. One image becomes that cell's answer image; none or
        // two leave the default image, with the list holding both.
        if (stack[i].Count > 2) throw new Exception(name + ": more than two tiles on cell " + i);
        b.listAnswerPosition.Add(new AnswerPosition { strAnswerPostion = "TileContainer_" + i, strTileName = GameManager.DefaultImageName,
            strImageNameAnswer = stack[i].Count == 1 ? stack[i][0] : GameManager.DefaultImageName, strImageNameAnswerList = stack[i] });
    }
    // Daily boards must have 3 to 10 blocks, each fitting within 3 by 3 cells.
    if (daily.Contains(name) && (b.listTileInfo.Count < 3 || b.listTileInfo.Count > 10 || r.Skip(3).Any(f => { var s = shapes[f.Split(' ')[0]]; return s.Max(o => o[0]) - s.Min(o => o[0]) > 2 || s.Max(o => o[1]) > 2; })))
        throw new Exception(name + ": a daily board needs 3..10 blocks, each within 3x3");
    using (var fs = File.Create(Path.Combine(root, "Resources", "Board", name + ".bytes"))) new BinaryFormatter().Serialize(fs, b);
    stages.Remove(name);
}
// Any stage or daily name with no row in boards.txt fails here, after all boards are written.
if (stages.Count > 0) throw new Exception("no board for " + string.Join(", ", stages));
Console.WriteLine("Board/*: " + Rows("boards/boards.txt").Count + " layouts");
