/*
 * Keeps this camera following the current player each frame. Update lazily finds the player, its
 * PlayerController, the Camera and the map, then builds a target from the player position plus
 * X_Offset and Y_Offset. The target X is clamped between mostLeftX and mostRightX, which
 * FindMapObject derives from scene objects and the camera size. Y stops following downward once
 * the camera is at or below FixBottomPoint. The camera then eases toward the target with Lerp, or
 * snaps to it while the player has not started.
 */
using UnityEngine;

public class CharacterPlayerCamera : Photon.MonoBehaviour {
  [HideInInspector]
  public CharacterPlayerInput Controller;
  
  public GameObject MyPlayer;
  public GameObject TileMap;

  // X Offset between player and camera
  public float X_Offset = 22.4f;

  // Y Offset between player and camera
  public float Y_Offset;

  // Use for lerp
  public bool UseLerp = true;

  // Velocity multiplie for lerp function, higher ratio means camera moves faster 
  public float LerpRatio = 1f;

  /// <summary>
  /// Right clamp used until FindMapObject finds a "RightBorder" object and replaces it.
  /// </summary>
  private float mostRightX = 3000f;

  public int MaxHeigth;

  public int MinHeigth;

  public Vector2 defaultHeigthSize = new Vector2( -50, 100f );

  public float defaultPerson { get; private set; }

  private float FixBottomPoint;

  private float mapX;
  private float mostLeftX;

  // Camera should not sharper than this value before startline
  public float XOffsetBeforeStart = -6.5f;

  private float distFirstCharacter;
  new private Camera camera;

  private Vector3 tarPos;

  private PlayerController MyPlayerController;
  private float MaxLeft;
  private float halfCameraWidth;

  private bool StartLerp;

  private void Start()
  {
    if (this.MyPlayer == null)
    {
      this.MyPlayer = GameManager.FindCurrentPlayerGameObject();
    }

    if (this.MyPlayer && this.MyPlayerController == null)
    {
      this.MyPlayerController = this.MyPlayer.GetComponent<PlayerController>();
    }

    if (this.TileMap == null)
    {
      FindMapObject();
    }

    // Runs after any FindMapObject call above, so it spans the border positions when those were
    // found; with the default (-50, 100) it is 150.
    this.defaultPerson = this.defaultHeigthSize.y - this.defaultHeigthSize.x;
  }

  private void Update()
  {
    if (this.MyPlayer == null)
    {
      this.MyPlayer = GameManager.FindCurrentPlayerGameObject();
    }

    if (this.MyPlayerController == null && this.MyPlayer)
    {
      this.MyPlayerController = this.MyPlayer.GetComponent<PlayerController>();
    }

    if (this.camera == null)
    {
      this.camera = gameObject.GetComponent<Camera>();
    }

    if (this.TileMap == null)
    {
      FindMapObject();
    }

    if (this.MyPlayer != null)
    {
      this.tarPos = this.MyPlayer.transform.position;

      float X = this.tarPos.x + this.X_Offset;
      float Y = 0f;
      float velocity;

      // The camera follows Y while it sits above FixBottomPoint, or when the target rises above
      // the camera; otherwise it holds its height. With FixBottomPoint 0 and the camera at -1, a
      // target of -5 keeps Y at -1, while a target of 2 moves Y to 2.
      if (transform.position.y > this.FixBottomPoint || this.tarPos.y + this.Y_Offset > transform.position.y)
      {
        Y = this.tarPos.y + this.Y_Offset;  
      }
      else 
      {
        Y = transform.position.y;
      }

      if (X < mostLeftX)
      {
        X = mostLeftX;
      }

      if (X > mostRightX)
      {
        X = mostRightX;
      }

      // This is the Lerp fraction per frame. At 60 fps it is about 0.067, and 0.2 before the game
      // starts, so the camera catches up faster then. It is multiplied by LerpRatio, and Lerp
      // clamps the fraction to 1.
      velocity = Time.deltaTime * 4 ;

      if (!GameManager.Instance.IsGameStarted)
      {
        velocity = Time.deltaTime * 12 ;
      }

      if (UseLerp)
      {
        transform.position = Vector3.Lerp(transform.position, new Vector3(X, Y, this.tarPos.z), velocity * this.LerpRatio);
      }
      else
      {
        // Without lerp the camera snaps only until the player's controller reports IsStarted, and
        // after that it stays where it is.
        if (!this.MyPlayerController.IsStarted)
        {
          transform.position = new Vector3(X, Y, this.tarPos.z);
        }
      }
    }
  }

  public void ChangeTarget(GameObject newTarget)
  {
    this.MyPlayer = newTarget;
    // Update reads the new object's position on the next frame.
    this.Controller = null;
  }

  private void FindMapObject() {
    this.TileMap = GameObject.Find("TileMap");
    this.mapX = this.TileMap.transform.position.x;

    var gameManager = GameManager.FindGameManager();

    if (gameManager != null)
    {
      Transform MaxLeftPos = gameManager.StartRacePosition.FindChild("MaxLeft");
      this.MaxLeft = MaxLeftPos.position.x;
      var sizze = Camera.main.orthographicSize;
      // Example: an orthographicSize of 320, an aspect of 1.5 and PixelsPerMeter 32 give 15, so
      // mostLeftX becomes mapX + 15 - 6.5 = mapX + 8.5.
      this.halfCameraWidth = sizze * Camera.main.aspect / gameManager.PixelsPerMeter;
      this.mostLeftX = mapX + halfCameraWidth + XOffsetBeforeStart;

      GameObject borderRight = GameObject.Find("RightBorder");

      if (borderRight != null)
      {
        // Example: a border at 500 with halfCameraWidth 15 and X_Offset 22.4 gives 500 - 7.5 -
        // 22.4 = 470.1.
        this.mostRightX = borderRight.transform.position.x - ( this.halfCameraWidth / 2)  - this.X_Offset;
      }

      float borderUp = this.defaultHeigthSize.y;
      float borderDown = this.defaultHeigthSize.x;

      GameObject borderUpper = GameObject.Find("TopBorder");
      if (borderUpper != null)
      {
        borderUp = borderUpper.transform.position.y;
      }

      GameObject borderDowner = GameObject.Find("BottomBorder");
      if (borderDowner != null)
      {
        borderDown = borderDowner.transform.position.y;
      }

      GameObject downPoint = GameObject.Find("DownPoint");
      this.FixBottomPoint = downPoint.transform.position.y;

      // Stored as (bottom, top); each side keeps its earlier value when its border object is not
      // found.
      this.defaultHeigthSize = new Vector2(borderDown, borderUp);
    }
  }

}
