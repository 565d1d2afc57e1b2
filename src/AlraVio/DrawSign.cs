/*
 * Declares DrawSign, with dsNil first so it is the zero default.
 */
using System.Windows;

namespace AlraVio {
    public enum DrawSign { dsNil, dsRect, dsLine };
}
