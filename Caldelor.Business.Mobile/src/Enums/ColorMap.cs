/*
 * Color map choices held by the ColorMap setting in ISettings.
 */
namespace Caldelor.Business.Mobile.Enums;

public enum ColorMap
{
    Jet,
    Cool,
    Magma,
    Grey,
    Valtebex,
}
