/*
 * Serializable layout data for one puzzle board. BoardInfo holds grid size, positions and scales,
 * plus lists of answer slots, hint pairs and tiles. Fields marked NonSerialized hold scene
 * references or working state; they are skipped when serialized and empty after loading.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class AnswerHint
{
    /// <summary>
    /// Scene Transforms are excluded from serialization, so this is null after loading until set at
    /// runtime.
    /// </summary>
    [NonSerialized]
    public Transform transformTile;

    public string strTileName; //타일

    public string strTile; //타일
    public string strAnswerPostion; //빈칸 Positoon Name
}

[System.Serializable]
public class AnswerPosition
{
    /// <summary>
    /// Runtime-only tile held in the slot; Init resets it to empty.
    /// </summary>
    [NonSerialized]
    public string strTile; //타일

    public string strAnswerPostion; //빈칸 Positoon Name
    public string strTileName; //타일이름    
    public string strImageNameAnswer; //정답 이미지 이름

    public List<string> strImageNameAnswerList = new List<string>();

    /// <summary>
    /// strTileName must be set first, or Equals throws. A non-default name, such as "Tile_07",
    /// becomes the one accepted answer in the list; the default tile leaves the list empty and
    /// records the default name as the answer.
    /// </summary>
    public void Init(string strAnswerPostion)
    {
        this.strAnswerPostion = strAnswerPostion;
        strImageNameAnswerList.Clear();

        if(!strTileName.Equals(GameManager.DefaultImageName))
        {
        strImageNameAnswerList.Add(strTileName);
            strImageNameAnswer = strTileName;
        }
        else
        {
            strImageNameAnswer = GameManager.DefaultImageName;
        }
        strTile = string.Empty;
    }
}

[System.Serializable]
public class TileInfo
{
    [NonSerialized]
    public Transform transformTile;

    public string strTileName;
    public string strTileImageName;
    public float fTilePostionX;
    public float fTilePostionY;
    public float fTileScaleX;
    public float fTileScaleY;
}

[System.Serializable]
public class BoardInfo
{
    public bool isExampleMonoton;
    public int nRow;
    public int nColumn;
    public float fExamplePosX;
    public float fExamplePosY;
    public float fExampleScaleX;
    public float fExampleScaleY;
    public float fAnswerPosX;
    public float fAnswerPosY;
    public float fBlockPosX;
    public float fBlockPosY;

    /// <summary>
    /// Answer slots, hints and tiles are kept as separate lists.
    /// </summary>
    public List<AnswerPosition> listAnswerPosition = new List<AnswerPosition>();
    public List<AnswerHint> listAnswerHint = new List<AnswerHint>();
    public List<TileInfo> listTileInfo = new List<TileInfo>();
}
