// Replacement for the 2D toolkit (tk2d), an asset-store package that no registry serves: a sprite and
// a text mesh that keep what they show, and a UI item that raises its events from the touch.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

/// <summary>
/// OnDown is raised when the touch goes down on this object's collider, OnUp when it comes up again.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;

    bool wasDown;
    bool pressed;

    void Update()
    {
        bool down = Input.GetMouseButton(0);
        if (down && !wasDown && !pressed && Camera.main != null
            && collider2D.bounds.Contains(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
        {
            pressed = true;
            if (OnDown != null) OnDown();
        }
        else if (!down && pressed)
        {
            pressed = false;
            if (OnUp != null) OnUp();
        }
        wasDown = down;
    }
}
