/*
 * A ScriptableObject for one sticker: its name, frame textures, frame rate, repetitions, sequence
 * flag and index. CopyFrom takes every field from another sticker except the index, which the
 * caller supplies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Daltara.Stickers
{
    public class Sticker : ScriptableObject
    {
        public string Name;
        public int Repetitions;
        public int Index;
        public bool Sequence;
        public List<Texture2D> Frames;
        public int Fps = 15;

        /// <summary>
        ///     Assigns a sticker object.
        /// </summary>
        /// <param name="sticker">Sticker.</param>
        /// <param name="i">The index.</param>
        public void CopyFrom (Sticker sticker, int i)
        {
            // Also sets the Unity object name, so the asset carries the sticker's Name.
            name = sticker.Name;
            Name = sticker.Name;
            Fps = sticker.Fps;
            Repetitions = sticker.Repetitions;
            Index = i;
            Sequence = sticker.Sequence;
            // The Frames list is assigned by reference, so both stickers share one list and
            // changes to it show in both.
            Frames = sticker.Frames;
        }
    }
}
