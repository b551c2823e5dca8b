/*
 * Feeds per-frame movement and jump input to a raycast character. Each Update clears the axes and
 * jump flags and then, once _isStart is set, sets x and turns a pending jumpButtonClicked into one
 * frame of jumpButtonHeld and jumpButtonDown. StopInput sets _finish, after which Update returns
 * immediately and leaves x at its last value.
 */
using UnityEngine;

public class CharacterPlayerInput : RaycastCharacterInput {
  public bool IsPlayerCanJump = true;
  public bool _isFront = true;

  public bool jumpButtonClicked;
  public RaycastCharacterController2D RayCastController;
  public bool _isStart;
  public float frontSpeed = 25f;
  public float backSpeed = 25f;

  public bool Bot;
  public bool _finish;
  public bool _isBack;

  private PlayerController Player;

  Vector3 InitialPosition;
  PlayerSpawner Spawner;

  CharacterPlayerCamera playerCamera;

  public void JumpButtonDown()
  {
    // Update clears this flag at its start, so it only lasts until this component's next Update.
    if (this.IsPlayerCanJump && this.enabled)
    {
      this.jumpButtonDown = true;
    }
  }

  void Awake()
  {
    this.RayCastController = gameObject.GetComponent<RaycastCharacterController2D>();
    this.Player = gameObject.GetComponent<PlayerController>();
  }

  public void AIEnabled(bool flag)
  {
    this.Bot = flag;
  }

  public void StopInput()
  {
    this._finish = true;
    // y and the jump flags are zeroed here because Update no longer resets them once _finish is
    // set.
    this.y = 0f;
    this.Reset();
  }

  public void SetX(float newX)
  {
    this.x = newX;
  }

  public void Reset()
  {
    this.jumpButtonClicked = false;
    this.jumpButtonHeld = false;
    this.jumpButtonDown = false;
  }

  void Update()
  {
    if (this._finish)
    {
      return;
    }

    this.x = 0f;
    this.y = 0f;
    this.jumpButtonHeld = false;
    this.jumpButtonDown = false;

    if (this._isStart && this.RayCastController)
    {
      if (this._isFront)
      {
        this.x = frontSpeed;
      }
      else if (this._isBack)
      {
        this.x = -backSpeed;
      }
      else
      {
        this.x = RayCastController.movement.walkSpeed;
      }
      // Whatever the branch above chose, x ends at 1 while started.
      this.x = 1f;
      if (this.jumpButtonClicked)
      {
        this.jumpButtonHeld = true;
        this.jumpButtonDown = true;
      }
      else
      {
        this.jumpButtonDown = false;
      }
      // The click is consumed, so one click yields a single frame of jump input; while not
      // started, the click stays pending.
      jumpButtonClicked = false;
    }
  }

  public bool isStart {
    get {
      return this._isStart;
    } 

    set {
      _isStart = value;
    }
  }
}
