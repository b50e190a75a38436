/*
 * A runtime NGUI atlas holding one texture and its sprite list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageAtlas : UIAtlas
{
    public const string SHADER_NAME = "Unlit/Transparent Colored";

    public void Init(Texture aTexture, List<UISpriteData> aSpriteList)
    {
        if (spriteMaterial == null)
        {
            spriteMaterial = new Material(Shader.Find(SHADER_NAME));
        }
        // Destroys the previous texture before replacing it, so a reused atlas doesn't keep it
        // alive.
        if (spriteMaterial.mainTexture != null)
        {
            Destroy(spriteMaterial.mainTexture);
        }

        spriteMaterial.mainTexture = aTexture;
        spriteList = aSpriteList;
    }
}
