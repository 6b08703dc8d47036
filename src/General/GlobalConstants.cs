/*
 * Shared game values: a world-space screen rectangle, the cell color palette, area and mass
 * limits, name and room limits, and user-facing messages. ScreenArea is filled by the static
 * constructor, which runs on first use of any member and reads Camera.main, so a main camera must
 * exist by then. Most values are read-only properties, while ScreenArea, PelletValue and
 * CellColors are public static fields that any code can change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.General
{
    internal class GlobalConstants
    {
        public static Rect ScreenArea;
        public static float PelletValue = 1.0f;
        /// <summary>
        /// Three-argument Unity colors with components in 0..1 and alpha 1; PlayerSpawner picks one
        /// at random per player.
        /// </summary>
        public static List<Color> CellColors = new List<Color>
                                               {
                                                   new Color(0.68627450980392156862745098f, 0.8196078431372549019607843f, 0.2078431372549019607843137f),
                                                   new Color(0.98039215686274509803921568f, 0.74901960784313725490196078f, 0.6627450980392156862745098f),
                                                   new Color(0.58431372549019607843137254f, 0.5803921568627450980392156f, 0.78431372549019607843137254f),
                                                   new Color(0.96862745098039215686274509f, 0.57254901960784313725490196f, 0.1176470588235294117647058f),
                                                   new Color(0.99215686274509803921568627f, 0.94117647058823529411764705f, 0.40784313725490196078431372f),
                                                   new Color(0.81960784313725490196078431f, 0.54901960784313725490196078f,  0.74117647058823529411764705f),
                                                   new Color(1.0f, 0.94509803921568627450980392f, 0.80784313725490196078431372f),
                                                   new Color(0.81960784313725490196078431f, 0.86666666666666666666666667f,  0.14901960784313725490196078f),
                                               };

        static GlobalConstants()
        {
            // Full view size in world units: height is twice orthographicSize and width is that
            // times aspect, so size 5 and aspect 1.6 give 16 by 10.
            Vector2 windowSize = new Vector2(UnityEngine.Camera.main.aspect * UnityEngine.Camera.main.orthographicSize * 2, UnityEngine.Camera.main.orthographicSize * 2);
            // Centered on x = 0 and on the camera's y, so a camera at y = 3 with height 10 gives
            // yMin = -2.
            ScreenArea = new Rect(-windowSize.x / 2, UnityEngine.Camera.main.transform.position.y - windowSize.y / 2, windowSize.x, windowSize.y);
        }

        public static string Version
        {
            // Sent as the game version by MultiplayerConnector.Connect.
            get { return "0.15"; }
        }

        public static string NoInternetMsg
        {
            get { return "No Internet connection found. Please try again later."; }
        }

        public static string GenericErrorMsg
        {
            get { return "An error occuried. Please try again later."; }
        }

        public static int PixelsPerUnit
        {
            get { return 100; }
        }

        public static float MinCellArea
        {
            get { return 10; }
        }

        public static float MinCellSplitArea
        {
            get { return 16; }
        }

        public static int MaxPlayerNameLength
        {
            get { return 14; }
        }

        public static byte MaxPlayersInRoom
        {
            get { return 10; }
        }

        public static float CellPelletMass
        {
            get { return 16; }
        }

        public static float VirusArea
        {
            get { return GlobalConstants.MinCellSplitArea * 2; }
        }

        /// <summary>
        /// Truncates to MaxPlayerNameLength: a 20-character name keeps its first 14 characters, and
        /// shorter names are returned unchanged.
        /// </summary>
        public static string GetFormattedName(string name)
        {
            if (name.Length > MaxPlayerNameLength)
            {
                return name.Substring(0, MaxPlayerNameLength);
            }
            else
            {
                return name;
            }
        }
    }
}
