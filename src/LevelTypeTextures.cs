/*
 * Holds a level type's scenery and road materials, sprites, wall physics material, and physics and
 * texture materials for each ground type. The four lookups scan their array in order and return
 * the first asset whose name equals the given string exactly, with case counted, or null when none
 * matches.
 */
using UnityEngine;

public class LevelTypeTextures : MonoBehaviour
{
	public Material surroundingTextureBase;
	public Material surroundingTexture;

	public Material roadTextureBase;
	public Material roadTexture;

	public Material trackEdgeTexture;
	public float trackEdgeWidth;
	
	public float groundTypeEdgeWidth;

	public Sprite[] sceneSprites;

	public Sprite[] roadSprites;

	public PhysicsMaterial2D wallMat;

	public PhysicsMaterial2D[] groundTypePhysicsMaterials;

	public Material[] groundTypeTextureMaterials;

	public Sprite getSceneSpriteByName( string spriteName )
	{
		foreach ( Sprite sprite in sceneSprites )
		{
			if ( sprite.name == spriteName )
			{
				return sprite;
			}
		}
		return null;
	}

	public Sprite getRoadSpriteByName( string spriteName )
	{
		foreach ( Sprite sprite in roadSprites )
		{
			if ( sprite.name == spriteName )
			{
				return sprite;
			}
		}
		return null;
	}

	/// <summary>
	/// The physics and texture lookups treat the ground type name as the asset name, so these
	/// assets must be named after their ground type.
	/// </summary>
	public PhysicsMaterial2D getGroundTypePhysicsMaterialByName( string groundTypeName)
	{
		foreach ( PhysicsMaterial2D physicsMaterial in groundTypePhysicsMaterials )
		{
			if ( physicsMaterial.name == groundTypeName )
			{
				return physicsMaterial;
			}
		}

		return null;
	}

	public Material getGroundTypeTextureMaterialByName ( string groundTypeName )
	{
		foreach ( Material textureMaterial in groundTypeTextureMaterials )
		{
			if ( textureMaterial.name == groundTypeName )
			{
				return textureMaterial;
			}
		}

		return null;
	}
}
