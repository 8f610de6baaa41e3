/*
 * Lists two directions with explicit values: Foward is 0 and Back is 1.
 */
using System.Windows;

namespace lantevan.sdk.reader.XCard.Models
{
    public enum MaskMoveFoward
    {
        Foward = 0,
        Back = 1
    }
}
