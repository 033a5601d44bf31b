/*
 * Lays out a three-piece background around a TextMeshPro name label every frame, also in edit
 * mode. The middle piece is stretched to the label's preferred width, and the whole object is
 * turned to face the camera taken from CameraOperator.Instance.
 */
using UnityEngine;
using TMPro;

namespace Gyro
{
    [ExecuteInEditMode]
    public class PlayerNameSphereDisplay : MonoBehaviour
    {
        public GameObject container = null;

        public GameObject bgLeft = null;
        public GameObject bgCenter = null;
        public GameObject bgRight = null;
        public TextMeshPro nameLabel = null;
        public string name = "PlayerName";
        public Vector2 labelSize = Vector2.zero;

        public Camera theCamera = null;
        private const float offsetL = 0.12f;
        private const float sizeL = 0.350f;
        private const float sizeC = 0.180f;
        private const float sizeR = 0.170f;
        
        void OnEnable()
        {
            transform.rotation = Quaternion.identity;
            if (CameraOperator.Instance != null) {
                theCamera = CameraOperator.Instance.theCamera;
            }
        }

        void LateUpdate()
        {
            nameLabel.text = name;
            // Example: a preferred width of 0.44 scales the centre piece to (0.44-0.08)/0.18 = 2.
            // At the minimum width of 0.08 the scale is 0 and the centre piece disappears.
            labelSize = nameLabel.GetPreferredValues();

            if (labelSize.x < 0.08f) labelSize.x = 0.08f;

            bgCenter.transform.localScale = new Vector3((labelSize.x - 0.08f) / sizeC, 1, 1);

            bgLeft.transform.localPosition = Vector3.right * sizeL * 0.5f;
            // Each piece is placed so its edge meets the previous one. With scale 2, left sits at
            // 0.175, centre at 0.53, right at 0.795, and the label at 0.5.
            bgCenter.transform.localPosition = bgLeft.transform.localPosition + Vector3.right * (sizeL * 0.5f + bgCenter.transform.localScale.x * sizeC * 0.5f);
            bgRight.transform.localPosition = bgCenter.transform.localPosition + Vector3.right * (bgCenter.transform.localScale.x * sizeC * 0.5f + 0.085f);

            // Update text position
            nameLabel.transform.localPosition = new Vector3((sizeL + bgCenter.transform.localScale.x * sizeC + sizeR + offsetL) * 0.5f, 0.045f, 0f);

            // Rotate towards the camera
            if (theCamera != null) {
                // Points the object's forward along the line from the camera to the object.
                transform.rotation = Quaternion.LookRotation(transform.position - theCamera.transform.position);
            }

        }


    }
}
