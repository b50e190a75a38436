/*
 * While the static Display flag is on, draws an on-screen box counting Unity objects of several
 * types. The counts are taken twice, once with FindObjectsOfType and once with
 * Resources.FindObjectsOfTypeAll.
 */
using UnityEngine;
using System.Text;

public class DetectLeaks : MonoBehaviour
{
    /// <summary>
    /// Because the flag is static, one assignment shows or hides the box for every DetectLeaks
    /// instance. It starts false.
    /// </summary>
    public static bool Display = false;

    /// <summary>
    /// A 200 by 400 pixel area at the screen's top-left, shared by the box and the label.
    /// </summary>
    private Rect _RectSB = new Rect(0, 0, 200, 400);
    /// <summary>
    /// Reused across OnGUI calls so that the text is rebuilt without allocating a new builder.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    void OnGUI()
    {
        if (!Display)
            return;

        // Clears the previous call's text. OnGUI can run several times per frame, and each visible
        // pass runs sixteen object searches.
        sb.Remove(0, sb.Length);
        sb.Append("Objects ");
        sb.Append(FindObjectsOfType(typeof(Object)).Length);
        sb.Append("\n");
        sb.Append("Textures ");
        sb.Append(FindObjectsOfType(typeof(Texture)).Length);
        sb.Append("\n");
        sb.Append("Meshes ");
        sb.Append(FindObjectsOfType(typeof(Mesh)).Length);
        sb.Append("\n");
        sb.Append("Materials ");
        sb.Append(FindObjectsOfType(typeof(Material)).Length);
        sb.Append("\n");
        sb.Append("AnimationClips ");
        sb.Append(FindObjectsOfType(typeof(AnimationClip)).Length);
        sb.Append("\n");
        sb.Append("AudioClips ");
        sb.Append(FindObjectsOfType(typeof(AudioClip)).Length);
        sb.Append("\n");
        sb.Append("GameObjects ");
        sb.Append(FindObjectsOfType(typeof(GameObject)).Length);
        sb.Append("\n");
        sb.Append("Components ");
        sb.Append(FindObjectsOfType(typeof(Component)).Length);
        sb.Append("\n");
        sb.Append("=========================\n");
        // Resources.FindObjectsOfTypeAll also counts inactive objects and loaded assets, so these
        // numbers are normally at least those above.
        sb.Append("Resources.Objects ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(Object)).Length);
        sb.Append("\n");
        sb.Append("Resources.Textures ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
        sb.Append("\n");
        sb.Append("Resources.Meshs ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
        sb.Append("\n");
        sb.Append("Resources.Materials ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
        sb.Append("\n");
        sb.Append("Resources.AnimationClips ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(AnimationClip)).Length);
        sb.Append("\n");
        sb.Append("Resources.AudioClips ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
        sb.Append("\n");
        sb.Append("Resources.GameObjects ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
        sb.Append("\n");
        sb.Append("Resources.Components ");
        sb.Append(Resources.FindObjectsOfTypeAll(typeof(Component)).Length);

        // The empty box draws only the background, and the label then draws the text over the same
        // rect.
        GUI.Box(_RectSB, string.Empty);
        GUI.Label(_RectSB, sb.ToString());
    }
}
