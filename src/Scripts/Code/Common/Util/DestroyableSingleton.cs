/*
 * Holds a static list, filled by subclasses, of singletons whose game objects DestroyAll destroys
 * in one call.
 */
using System.Collections.Generic;

public abstract class DestroyableSingleton : LoadableBehaviour
{
   public static void DestroyAll()
   {
      foreach (DestroyableSingleton singleton in DestroyableSingletons)
      {
         Debug.Log( Topic.Singleton, "Destroying: {0}:{1}", singleton.name, singleton.GetHashCode() );
         Destroy(singleton.gameObject);
      }

      // Cleared after the loop, so the foreach never sees the list change.
      DestroyableSingletons.Clear();
   }

   protected static List<DestroyableSingleton> DestroyableSingletons = new List<DestroyableSingleton>();
}
