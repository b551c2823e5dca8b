/*
 * On Awake, gives a tk2d sprite collection to the listed sprites and sliced sprites and rebuilds
 * each one. If no collection is set in the inspector, it is loaded by AssetName through
 * ResourceLoader. After a collection is found the component removes itself. If none is found, it
 * stays and does nothing more.
 */
using UnityEngine;
using Gaas.Framework.Base.View;
using LorvaTo.Ragerun;

public class Tk2DAssetLoader : MonoBehaviour
{
	public tk2dSpriteCollectionData tkData;

	[Tooltip("the asset name of tk2dCollectionData")]
	public string AssetName;

	[Tooltip("the tk2dsprite used to load tk2dCollectionData")]
	public tk2dSprite[] TheSprites;

	[Tooltip("slice sprite used to load tk2dCollectionData")]
	public tk2dSlicedSprite[] SlicedSprites;

	void Awake()
	{
		Load();
	}

	void Load()
	{
		if(tkData == null)
		{
			tkData = ResourceLoader.LoadTK2DCollectionData(AssetName);
		}

		if(tkData != null)
		{
			if(TheSprites.Length>0)
			{
				for(int i = 0 ; i < TheSprites.Length ; i++)
				{
					TheSprites[i].Collection = tkData;
					TheSprites[i].Build();
				}
			}

			if(SlicedSprites.Length>0)
			{
				for(int i = 0 ; i < SlicedSprites.Length ; i++)
				{
					SlicedSprites[i].Collection = tkData;
					SlicedSprites[i].Build();
				}
			}

			// Only this component is removed. The sprites keep the assigned collection.
			Destroy(this);
		}


	}
}
