/*
 * Serializable per-model camera placement: a car model name with a local position and local Euler
 * rotation, each kept in a private serialized field behind a read-write property.
 */
using UnityEngine;

[System.Serializable]
public class CarImageCameraOverride
{
    [SerializeField, CarModelName]
    private string m_carModelName = null;
    public string CarModelName { get { return m_carModelName; } set { m_carModelName = value; } }

    [SerializeField]
    private Vector3 m_cameraLocalPosition;
    public Vector3 CameraLocalPosition { get { return m_cameraLocalPosition; } set { m_cameraLocalPosition = value; } }

    [SerializeField]
    private Vector3 m_cameraLocalEulerAngles;
    public Vector3 CameraLocalEulerAngles { get { return m_cameraLocalEulerAngles; } set { m_cameraLocalEulerAngles = value; } }
}
