/*
 * Defines the seven natural note letters, C through B, valued 0 to 6.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace TwinNotesOnline
{
    public enum Notes { C, D, E, F, G, A, B }; 

}
