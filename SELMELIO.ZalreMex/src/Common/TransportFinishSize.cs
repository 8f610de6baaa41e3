/*
 * Callback that receives one long size value and returns nothing.
 */
namespace SELMELIO.ZalreMex.Common
{
    public delegate void TransportFinishSize(long size);
}
