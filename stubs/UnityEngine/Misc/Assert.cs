// Stand-in for UnityEngine.Assertions.Assert and AssertionException (Unity engine, not rebuilt): a
// failed assertion is logged as an assertion (LogType.Assert), as in the player, or thrown as an
// AssertionException when raiseExceptions is set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
