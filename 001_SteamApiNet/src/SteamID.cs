/*
 * Wraps one 64-bit signed integer as a value type whose equality, hashing and text formatting all
 * pass through to that integer. The constructor and FromInt64 store the value unchanged and
 * ToInt64 returns it, so a round trip keeps it exactly.
 */
namespace SteamApiNet {
  public struct SteamID {
    private long unAll64Bits;

    public SteamID(long ulSteamID) {
      unAll64Bits = ulSteamID;
    }

    public override int GetHashCode () {
      return unAll64Bits.GetHashCode();
    }

    public override bool Equals (object other) {
      // A boxed long with the same value, or null, is not a SteamID, so either gives false.
      if (other is SteamID) {
        SteamID i = (SteamID)other;
        return unAll64Bits == i.unAll64Bits;
      }

      return false;
    }

    public override string ToString () {
      return unAll64Bits.ToString();
    }

    public string ToString (System.IFormatProvider provider) {
      return unAll64Bits.ToString(provider);
    }

    public string ToString (string format) {
      return unAll64Bits.ToString(format);
    }

    public string ToString (string format, System.IFormatProvider provider) {
      return unAll64Bits.ToString(format, provider);
    }

    /// <summary>
    /// Compares the raw values, matching Equals and GetHashCode, so equal IDs also hash alike.
    /// </summary>
    public static bool operator == (SteamID lhs, SteamID rhs) {
      return lhs.unAll64Bits == rhs.unAll64Bits;
    }

    public static bool operator != (SteamID lhs, SteamID rhs) {
      return !(lhs.unAll64Bits == rhs.unAll64Bits);
    }

    public static SteamID FromInt64(long ulSteamID) {
      return new SteamID (ulSteamID);
    }

    public long ToInt64() {
      return unAll64Bits;
    }
  }
}
