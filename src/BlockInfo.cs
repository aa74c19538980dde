/*
 * Holds one placeable block built from Tile children and the TileInfo that lays it out. Awake
 * collects the Tile components under the first child. SetInfo then names the block, places and
 * scales it from TileInfo, sets every tile's image and shows the Put shadow state, and TileReset
 * later restores that layout with a new depth and shadow state. The Init methods read tileInfo, so
 * SetInfo must be called before them.
 */
using UnityEngine;

public class BlockInfo : MonoBehaviour
{
    TileInfo tileInfo;
    public TileInfo blockTileInfo
    {
        get
        {
            return tileInfo;
        }
    }
    
    Tile[] arrayTile;
    public Tile[] ArrayTile
    {
        get
        {
            return arrayTile;
        }
    }

    void Awake()
    {
        Transform objBlockRoot = this.transform.GetChild(0);
        arrayTile = new Tile[objBlockRoot.childCount];

        // Each direct child of the first child is expected to carry a Tile, and the array length
        // equals that child count.
        for (int i = 0; i < arrayTile.Length; i++)
        {
            arrayTile[i] = objBlockRoot.GetChild(i).GetComponent<Tile>();
        }
    }

    public void SetInfo(TileInfo tileInfo)
    {
        this.tileInfo = tileInfo;
        InitTransformPosition(Vector3.zero);
        InitTransformScale();
        this.transform.name = tileInfo.strTileName;
        SetUISprite();
        TileShadow(TileState.Put);
    }

    void SetUISprite()
    {
        for (int i = 0; i < arrayTile.Length; i++)
        {
            arrayTile[i].SetImage(this.tileInfo.strTileImageName);
        }
    }

    public void TileDepthChange(int nDepth)
    {
        for (int i = 0; i < arrayTile.Length; i++)
        {
            arrayTile[i].SpriteDepth(nDepth);
        }
    }

    public void TileShadow(TileState tileState)
    {
        for (int i = 0; i < arrayTile.Length; i++)
        {
            arrayTile[i].ShowOrHideShadow(tileState);
        }
    }

    public void InitTransformPosition(Vector3 vecTemp)
    {
        // vecTemp is an offset added to the stored position, and z is left at 0.
        transform.localPosition = new Vector3(tileInfo.fTilePostionX + vecTemp.x, tileInfo.fTilePostionY + vecTemp.y);
    }

    public void InitTransformScale()
    {
        Vector3 vecScale = new Vector3(tileInfo.fTileScaleX,
            tileInfo.fTileScaleY);
        transform.localScale = vecScale;
        Utility.UITweenScale(transform, vecScale);
    }

    public void TileReset(int nDepth, TileState tileState)
    {
        InitTransformPosition(Vector3.zero);
        InitTransformScale();
        TileDepthChange(nDepth);
        TileShadow(tileState);
    }
}
