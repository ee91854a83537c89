/*
 * Builds a horizontal platform from a row of child tile sprites, and it also runs in edit mode.
 * Init adds the movement component and a BoxCollider2D and then creates the first tile.
 * AddPlatform and RemovePlatform change the tile count, and each then calls ReStruct to lay the
 * tiles out and size the collider. ReStruct finishes with ReApplySprite, which assigns the end and
 * middle sprites from spriteData. Init must set coll before any tile is added or removed, because
 * ReStruct reads it.
 */
using Solvorio.Physics;
using UnityEngine;

[ExecuteInEditMode]
public class PlatformData : MonoBehaviour
{
    public DirectionalPlatform platform;
    [HideInInspector]
    public Vector2 tilePos;
    public PlatformSprite spriteData;
    [HideInInspector]
    public BoxCollider2D coll;

    [HideInInspector]
    public int platformLenght = 1;
    
    /// <summary>
    /// Setting a null sprite set stores it but skips reapplying the sprites.
    /// </summary>
    public PlatformSprite _spriteData
    {
        get { return spriteData;}
        set
        {
            spriteData = value;
            if (spriteData != null)
            {
                ReApplySprite();
            }
        }
    }


    public float yCollSize
    {
        get { return coll.size.y; }
        set
        {
            coll.size = new Vector2(coll.size.x, value);
        }
    }
    public float yCollOffset
    {
        get { return coll.offset.y; }
        set
        {
            coll.offset = new Vector2(coll.offset.x, value);
        }
    }
    /// <summary>
    /// Resyncs the stored length with the real child count whenever the object is selected in the
    /// editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        platformLenght = transform.childCount;
    }

    public void Init(PlatformSprite data)
    {
        platform = gameObject.AddComponent<DirectionalPlatform>();
        coll = gameObject.AddComponent<BoxCollider2D>();

        spriteData = data;
        platform.speed = 5;
        // Counts the existing children first, then AddPlatform adds one tile and increments the
        // count.
        platformLenght = transform.childCount;
        AddPlatform();
    }

    public void UpdateSpriteData()
    {
        ReApplySprite();
    }

    public void AddPlatform()
    {
        int count = transform.childCount;
        count++;

        GameObject obj = new GameObject("Tile" + count);
        SpriteRenderer spr = obj.AddComponent<SpriteRenderer>();
        spr.sortingOrder = 5;
        obj.transform.SetParent(transform);
        ReStruct();

        platformLenght++;
    }

    public void RemovePlatform()
    {
        if (transform.childCount == 0)
        {
            return;
        }

        int count = transform.childCount;
        // DestroyImmediate removes the tile at once, so ReStruct below counts only the remaining
        // renderers.
        DestroyImmediate(transform.GetChild(count - 1).gameObject);
        ReStruct();
        
        platformLenght--;
    }

    void ReStruct()
    {
        if (transform.childCount == 0)
        {
            return;
        }

        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        bool isEven = spriteRenderers.Length % 2 == 0;

        Vector3 homeVect = Vector3.zero;
        // The collider is 5 units wide per tile, while the tiles themselves are spaced 5.12 apart.
        coll.size = new Vector2(spriteRenderers.Length * 5, yCollSize);
        if (isEven)
        {
            // For example, 4 tiles give 4 / 2 - 1 = 1, so the tiles sit at -5.12, 0, 5.12 and
            // 10.24 with a collider offset of 2.5. In the odd branch, 3 tiles sit at -5.12, 0 and
            // 5.12, centred on the parent.
            homeVect = Vector3.right * (-5.12f * (spriteRenderers.Length / 2 - 1));
            coll.offset = new Vector2(2.5f, coll.offset.y); 
        }
        else
        {
            homeVect = Vector3.right * (-5.12f * Mathf.Floor(spriteRenderers.Length / 2));
            coll.offset = new Vector2(0, coll.offset.y); 
        }

        for (int j = 0; j < spriteRenderers.Length; j++)
        {
            spriteRenderers[j].transform.localPosition = homeVect + Vector3.right * j * 5.12f;
        }

        ReApplySprite();
    }

    void ReApplySprite()
    {
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

        // A single tile gets the middle sprite, while longer rows use mostLeft and mostRight at
        // the two ends.
        if (spriteRenderers.Length == 0)
        {
            return;
        }
        else if (spriteRenderers.Length == 1)
        {
            spriteRenderers[0].sprite = spriteData.middle;
        }
        else
        {
            for (int j = 0; j < spriteRenderers.Length; j++)
            {
                if (j == 0)
                {
                    spriteRenderers[j].sprite = spriteData.mostLeft;
                }
                else if (j == spriteRenderers.Length - 1)
                {
                    spriteRenderers[j].sprite = spriteData.mostRight;
                }
                else
                {
                    spriteRenderers[j].sprite = spriteData.middle;
                }
            }
        }
    }
}
