using UnityEngine;
using System;

[System.Serializable]
/// Simple helper class that allows specifying a camera with an indicator if that camera is a GUI camera
public class ECamera
{
public Camera camera;
public bool guiCamera;

/// <summary>
/// Holds a camera together with whether it renders GUI.
/// </summary>
public ECamera(Camera cam, bool gui) {
camera = cam;
guiCamera = gui;
}
}
