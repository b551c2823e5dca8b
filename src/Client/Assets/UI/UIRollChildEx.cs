/*
 * One parallax layer drawn as a quad under the background camera. CreatRoll needs that camera and
 * the main camera from GameManager. It creates the quad, textures it, wraps it in a Roll parent
 * and places it. StartRoll then runs each frame, moving the parent vertically by the follow grade
 * and scrolling the texture horizontally through the material offset.
 */
namespace UI
{
    using UnityEngine;

    public class UIRollChildEx : MonoManager
    {
        public Texture MainTextures;
        public float MakeSize = 1;
        public bool useBaseScale;
        public bool noWidthScale;
        public Vector2 pOffset = Vector2.zero;
        public bool UseFixedBottom;
        public float pSmooth;
        public float pRollSpeed;
        public float pHeigthFollowGrade;
        private int mDepth;
        /// <summary>
        /// Resting local y of the Roll parent, recorded by SetPos; StartRoll adds the vertical
        /// follow to it.
        /// </summary>
        private float FixHeightValue;
        private Vector3 bottomPosInView;
        private Vector3 bottomPosInScreen;
        private Camera backCamera;
        private Camera mainCamera;
        private Transform child;
        private Transform bottom;
        private Material material;

        public void CreatRoll(Camera _c, Transform _bottom, Transform _startPos, int _depth)
        {
            if (!_c)
                return;
            bottom = _bottom;
            mainCamera = GameManager.Instance.MainCameraPosition.GetComponent<Camera>();
            backCamera = _c;
            mDepth = _depth;
            Vector3 tScreenPos = mainCamera.WorldToScreenPoint(_startPos.position);
            Vector3 tScreenBottomPos = mainCamera.WorldToScreenPoint(_bottom.position);

            float UIHeigth = Mathf.Abs(tScreenPos.y - tScreenBottomPos.y);
            // Screen point UIHeigth pixels below mid-screen, where UIHeigth is the main-camera
            // screen distance between the start and bottom transforms; for example, a screen 1080
            // high and a UIHeigth of 200 give y 340.
            bottomPosInScreen = new Vector3(0, Screen.height * 0.5f - UIHeigth, 0);
            bottomPosInView = backCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, 0, 0));

            // Order matters: SetTexture needs the quad from CreateModel and replaces child with a
            // new parent, which SetPos then places.
            CreateModel();
            SetTexture();
            SetPos();
        }

        public void StartRoll(float _movex, float _movey)
        {
            Vector3 tPos = child.localPosition;
            if (pSmooth == 0)
            {
                tPos.y = FixHeightValue + _movey * pHeigthFollowGrade;
            }
            else
            {
                // A lerp from 0 with factor pSmooth just scales the follow, clamped to 0..1 by
                // Mathf.Lerp; for example, pSmooth 0.5 halves it.
                tPos.y = FixHeightValue + Mathf.Lerp(0, _movey * pHeigthFollowGrade, pSmooth);
            }
            child.localPosition = tPos;
            if (UseFixedBottom)
            {
                Vector3 botPos = mainCamera.WorldToScreenPoint(bottom.position);
                botPos = backCamera.ScreenToWorldPoint(botPos);
                // With a fixed bottom, y is taken from the bottom transform mapped into
                // background-camera space, then pOffset is added.
                child.position = new Vector3(child.position.x, botPos.y, child.position.z);
                child.localPosition += (Vector3)pOffset;
            }

            Vector2 offset = material.mainTextureOffset;
            // Movement is scaled down by 1000: moving 10 units at speed 5 shifts the offset by
            // 0.05.
            offset.x += _movex * pRollSpeed * 0.001f;
            // When scrolling forward, the offset is kept within one repeat by subtracting 1.
            if (offset.x > 1)
            {
                offset.x = offset.x - 1;
            }
            material.mainTextureOffset = offset;
        }

        private void SetPos()
        {
            Vector3 tScreenPos = bottomPosInScreen;
            Vector3 tBottom = backCamera.ScreenToWorldPoint(tScreenPos);

            Vector3 position = new Vector3(0, tBottom.y, 0);
            child.position = bottomPosInView;
            // A pSmooth of 0 counts as 1 here, which matches the unsmoothed path in StartRoll.
            child.localPosition += position * pHeigthFollowGrade * (pSmooth != 0 ? pSmooth : 1);
            child.localPosition += (Vector3)pOffset;
            FixHeightValue = child.localPosition.y;
        }

        private void SetTexture()
        {
            Vector3 pLeftDown = backCamera.ScreenToWorldPoint(Vector3.zero);
            Vector3 pRightDown = backCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
            // The screen edges are converted into the quad's local space while it is still
            // unit-scaled, so width is in quad units.
            pLeftDown = child.InverseTransformPoint(pLeftDown);
            pRightDown = child.InverseTransformPoint(pRightDown);
            float width = Mathf.Abs(pLeftDown.x - pRightDown.x);
            material = child.GetComponent<Renderer>().material;
            material.shader = Shader.Find("Unlit/Transparent");
            material.mainTexture = MainTextures;
            int targetWidth = MainTextures.width;
            // Number of texture repeats needed to span the screen, rounded up; for example, a
            // width of 30 with a 10-pixel texture and MakeSize 1 gives 3.
            targetWidth = Mathf.CeilToInt(width / (targetWidth * MakeSize));
            if (!noWidthScale)
            {
                material.mainTextureScale = new Vector2(targetWidth, 1);
            }
            Vector3 localScale = Vector3.one;
            localScale.x = MainTextures.width;
            localScale.y = MainTextures.height;
            if (!useBaseScale)
            {
                // Unless useBaseScale is set, the quad is stretched by the repeat count so each
                // tile keeps the texture's proportions.
                localScale.x *= targetWidth;
            }
            localScale *= MakeSize;
            child.localScale = localScale;
            GameObject go = new GameObject();
            go.name = "Roll";
            go.transform.parent = child.parent;
            // The parent sits half a quad height down, so the quad's bottom edge lies on the
            // parent's origin.
            go.transform.localPosition = new Vector3(0, -localScale.y * 0.5f, 0);
            go.transform.localScale = Vector3.one;
            child.parent = go.transform;
            // From here, child refers to the Roll parent, so later moves shift the wrapper and the
            // quad itself is only reached through material.
            child = go.transform;
        }

        private void CreateModel()
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
            Collider component = go.GetComponent<Collider>();
            // Destroyed immediately so the collider is gone before the quad is set up.
            Object.DestroyImmediate(component);
            child = go.transform;
            child.parent = backCamera.transform;
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
            child.localEulerAngles = Vector3.zero;
            child.name = "Back";
        }
    }
}
