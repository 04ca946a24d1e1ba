/*
 * Puts port names such as "COM9" before "COM10", which a plain alphabetical sort would reverse.
 */
using System;
using System.Collections;

namespace IcsServoManager
{
  // Orders strings by length first, then alphabetically.
  public class StringComparer : IComparer
  {
     public int Compare( Object x, Object y )
     {
         // A non-string argument throws InvalidCastException.
         string xt = (string)x;
         string yt = (string)y;
         if (xt.Length == yt.Length)
         {
             return string.Compare(xt, yt);
         }

         return xt.Length - yt.Length;
     }
  }
}
