/*
 * Turns look-axis input into camera pitch and body yaw. Each frame it scales the input for the
 * device type, applies a gamepad deadzone, smooths it and adds it to an accumulated angle. When no
 * characterBody is set, yaw goes onto this transform instead. Inversion, field of view and
 * sensitivity come from player preferences, read by UpdateSettings.
 */
using UnityEngine;

[System.Serializable]
public class SimpleSmoothMouseLook : MonoBehaviour
{
    public Camera FPSCamera;
    public Camera PawCamera;

    /// <summary>
    /// A limit of 360 or more on an axis leaves it unclamped. The defaults leave yaw free and hold
    /// pitch within ±90 degrees.
    /// </summary>
    public Vector2 clampInDegrees = new Vector2(360, 180);

    public Vector2 sensitivity = new Vector2(2, 2);
    public Vector2 smoothing = new Vector2(3, 3);

    private Vector2 _mouseAbsolute;
    private Vector2 _smoothMouse;
    public Vector2 targetDirection;
    public Vector2 targetCharacterDirection;

    /// <summary>
    /// Multiplies deltaTime so look speed is frame-rate independent.
    /// </summary>
    float timeModifier = 40f;
    public float deadzone = 0.25f;

    float axisMod;
    public int invY = 1;
    public int invX = 1;

    public GameObject characterBody;

    void Start()
    {
        targetDirection = transform.localRotation.eulerAngles;

        if (characterBody != null)
            targetCharacterDirection = characterBody.transform.localRotation.eulerAngles;

        UpdateSettings();
    }


    public virtual void Update()
    {
        // A zero time scale freezes looking.
        if (Time.timeScale != 0)
        {
            Quaternion targetOrientation = Quaternion.Euler(targetDirection);
            Quaternion characterTargetOrientation = Quaternion.Euler(targetCharacterDirection);

            axisMod = ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource" ? 1.5f : 2f;

            var mouseDelta = new Vector2(ControlManager.currActions.LookHoriz.Value / axisMod, -ControlManager.currActions.LookVert.Value / axisMod);

            if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
                mouseDelta = mouseDelta.magnitude >= deadzone ? mouseDelta.normalized * ((mouseDelta.magnitude - deadzone) / (1 - deadzone)) : Vector2.zero;

            var invertedDelta = new Vector2(invX * mouseDelta.x, invY * mouseDelta.y);

            invertedDelta = Vector2.Scale(invertedDelta, new Vector2(sensitivity.x * smoothing.x * Time.deltaTime * timeModifier, sensitivity.y * smoothing.y * Time.deltaTime * timeModifier));
            // Each frame moves 1/smoothing of the way to the new input. Smoothing 3 covers a
            // third.
            _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, invertedDelta.x, 1f / smoothing.x);
            _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, invertedDelta.y, 1f / smoothing.y);

            _mouseAbsolute += _smoothMouse;

            if (clampInDegrees.x < 360)
                _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);

            Quaternion xRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right);
            transform.localRotation = xRotation;

            if (clampInDegrees.y < 360)
                _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);

            transform.localRotation = transform.localRotation * targetOrientation;

            Quaternion yRotation = new Quaternion();

            if (characterBody)
            {
                yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, characterBody.transform.up);
                characterBody.transform.localRotation = yRotation;
                characterBody.transform.localRotation = characterBody.transform.localRotation * characterTargetOrientation;
            }
            else
            {
                yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
                transform.localRotation = transform.localRotation * yRotation;
            }
        }
    }

    public virtual void UpdateSettings()
    {
        // A stored 0 gives 1 and a stored 1 gives -1, which flips that axis. Calling this again
        // re-reads all the settings.
        invY = 1 - 2 * PlayerPrefs.GetInt("InvertY", 0);
        invX = 1 - 2 * PlayerPrefs.GetInt("InvertX", 0);

        FPSCamera.fieldOfView = PlayerPrefs.GetInt("FOV", 60);
        PawCamera.fieldOfView = PlayerPrefs.GetInt("FOV", 60);

        sensitivity = new Vector2(PlayerPrefs.GetFloat("Sensitivity", 1.1f), PlayerPrefs.GetFloat("Sensitivity", 1.1f));
    }
}
