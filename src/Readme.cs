using System;
using UnityEngine;

/// <summary>
/// A ScriptableObject containing info to present as the project's readme (like a Github README.md file).
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>
    /// Icon to display in the readme.
    /// </summary>
    public Texture2D icon;

    /// <summary>
    /// Title of the project.
    /// </summary>
    public string title;

    /// <summary>
    /// All the sections of the readme.
    /// </summary>
    public Section[] sections;

    /// <summary>
    /// Serialized layout flag.
    /// </summary>
    public bool loadedLayout;

    /// <summary>
    /// One section of the readme.
    /// </summary>
    /// <remarks>
    /// It holds a heading text, a normal text and a link.
    /// </remarks>
    [Serializable]
    public class Section
    {
        /// <summary>
        /// Heading to display.
        /// </summary>
        public string heading;

        /// <summary>
        /// Text that can span multiple lines.
        /// </summary>
        public string text;

        /// <summary>
        /// Text to display for a link.
        /// </summary>
        public string linkText;

        /// <summary>
        /// URL for the link.
        /// </summary>
        public string url;
    }
}
