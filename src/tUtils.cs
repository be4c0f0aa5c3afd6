using System;

namespace DeviceMan
{
   public static class tUtils
   {
      /// <summary>
      /// Returns a copy of ALength items of AData starting at AIndex.
      /// </summary>
      public static T[] SubArray<T>(T[] AData, int AIndex, int ALength)
      {
         T[] AResult = new T[ALength];
         Array.Copy(AData, AIndex, AResult, 0, ALength);
         return AResult;
      }

      /// <summary>
      /// True for the decimal digits '0'..'9' only.
      /// </summary>
      public static bool IsDecChar(char AChar)
      {
         return (AChar >= '0') && (AChar <= '9');
      }
   }
}
