/*
 * Instantiates the body prefab for a named character as a child of this object and loads that
 * character's colliders into the controller. In a networked copy, Awake takes the name from the
 * first Photon instantiation datum. LoadCharacter reloads only when the name differs, and each
 * load replaces the previous body.
 */
using System;
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Ragerun;

public class CurrentCharacterSprite : MonoBehaviour
{
    public tk2dSprite[] TargetSprites;

    public tk2dSprite[] UpdateSpriteNames;

	public tk2dSpriteAnimator TargetAnimator;

	public RaycastCharacterController2D RaycastCharacterController;
	
	public PhotonView PhotonView;

    public string CharacterName;

    public string SpriteName;

    private GameObject myBody = null;

    private void Awake()
    {
        if (PhotonNetwork.connected && PhotonView != null &&
            PhotonView.instantiationData != null && PhotonView.instantiationData.Length > 0 &&
            PhotonView.instantiationData[0] != null)
        {
            CharacterName = PhotonView.instantiationData[0].ToString();
        }
        Load();
    }

    public void LoadCharacter(string character)
    {
        // Calling again with the same name does nothing. A null current name always triggers a
        // load.
        if (CharacterName == null || !CharacterName.Equals(character))
        {
            CharacterName = character;
            Load();
        }
    }

    private void Load()
    {
        if (!string.IsNullOrEmpty(CharacterName))
        {
			// If the instance is not a GameObject, the old body is kept, but the colliders below
			// are still loaded for the new name.
			GameObject body=Instantiate(ResourceLoader.LoadBody(CharacterName)) as GameObject;
			
            if (body != null)
            {
                if (myBody != null)
                {
                    // Destroy takes effect only at the end of the frame. Detaching and
                    // deactivating first keeps the old body from showing or being found as a child
                    // in the meantime.
                    myBody.transform.parent = null;
                    myBody.SetActive(false);
                    Destroy(myBody);
                }

                body.name = "Body";
                body.transform.parent = gameObject.transform;
                body.transform.localPosition = new Vector3(0,0,-1f);

                myBody = body;
            }

            if (RaycastCharacterController != null)
            {
                ResourceLoader.LoadColliders(CharacterName, RaycastCharacterController,gameObject.transform);
            }
        }
    }

}
