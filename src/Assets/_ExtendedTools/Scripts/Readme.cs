using System;
using UnityEngine;

/// <summary>
/// <para>A ScriptableObject that displays a series of section texts with optional link texts and 
/// urls in the inspector</para>
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>The Icon drawn in the sections' headers. If null it defaults to the script icon</summary>
    public Texture2D icon;

    /// <summary>The Title of the Readme, displayed in the title bar of the window</summary>
    public string title;

    /// <summary>The sections in the Readme - each with a heading, text, linkText AND url.</summary>
    public Section[] sections;

    /// <summary>An internally used flag, ensuring the custom layout is only executed once.</summary>
    public bool loadedLayout;

    /// <summary>
    /// Serializable so Unity saves each section inside the Readme asset and lists the array in the
    /// inspector. All four fields are plain strings, and any of them may be left empty.
    /// </summary>
    [Serializable]
    public class Section
    {
        /// <summary>The heading of a section, written in bold</summary>
        public string heading;

        /// <summary>The main text of a section, displayed between the heading and link</summary>
        public string text;

        /// <summary>The descriptive text for the url (will be draw as a clickable link)</summary>
        public string linkText;

        /// <summary>The url the link text refers to. Copied to the clipboard after being clicked</summary>
        public string url;
    }
}
