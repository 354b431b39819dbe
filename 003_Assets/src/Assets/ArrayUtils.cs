using System;

// Lookups in built-in arrays (by Equals: identity for the mesh parts, value for strings).
public class ArrayUtils {
  public static bool Contains(Array array, object item){
    return IndexOf(array, item) != -1;
  }

  public static int IndexOf(Array array, object item){
    int index = 0;
    foreach (object element in array){
      if (object.Equals(element, item)){
        return index;
      }
      index++;
    }
    return -1;
  }
}
