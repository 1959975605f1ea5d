/*
 * Holds two distinct read-only marker objects that can be told apart only by reference identity.
 */
namespace CielaSpike {

  public static class Ninja {
    public static readonly object JumpToUnity = new object();
    public static readonly object JumpBack    = new object();
  }
}
