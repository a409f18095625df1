/*
 * Packs a two-part "major.minor" firmware version into one unsigned integer so that versions can
 * be built, parsed, compared, hashed and printed again. The major part sits in the upper 16 bits
 * and the minor part in the lower 16. Because of this, numeric order on the packed value is
 * version order.
 */
using System;

namespace VCA {
  public class FwVersion {
    public FwVersion(uint maj, uint min) {
      // Example: maj 2, min 5 gives (2 << 16) | 5 = 131077. The minor part must fit in 16 bits, or
      // it overlaps the major bits.
      mRep = maj << 16 | min;
    }

    public FwVersion(string version_str) {
      char[] delims = { '.' };
      // "2.5" splits into two parts. "2", "2.5.1" and "" do not, so they throw. int.Parse throws
      // on a part that is not a number.
      string[] cont = version_str.Split(delims);
      if (cont.Length != 2) {
        throw new System.Exception("FwVersion (string) parse error");
      }
      uint new_maj = (uint)int.Parse(cont[0]);
      uint new_min = (uint)int.Parse(cont[1]);
      mRep = new_maj << 16 | new_min;
    }

    /// <summary>
    /// Applies the same split-and-parse rules as the string constructor, but returns false where
    /// that constructor would throw.
    /// </summary>
    public static bool IsValid(string version_str) {
      char[] delims = { '.' };
      string[] cont = version_str.Split(delims);
      if (cont.Length != 2) {
        return false;
      }
      try {
        int new_maj = int.Parse(cont[0]);
        int new_min = int.Parse(cont[1]);
      }
      catch (System.Exception) {
        return false;
      }
      return true;
    }

    public static bool operator <(FwVersion l, FwVersion r) {
      // Comparing the packed values orders by major first, then by minor, e.g. 1.65535 < 2.0.
      return l.mRep < r.mRep;
    }
    public static bool operator >(FwVersion l, FwVersion r) {
      return l.mRep > r.mRep;
    }
    public static bool operator ==(FwVersion l, FwVersion r) {
      return l.mRep == r.mRep;
    }
    public static bool operator !=(FwVersion l, FwVersion r) {
      return l.mRep != r.mRep;
    }

    public override bool Equals(object an) {
      return (mRep == ((FwVersion)an).mRep);
    }

    public override int GetHashCode() {
      // Uses the packed value, so two versions that are equal by Equals also give equal hash
      // codes.
      return (int)mRep;
    }

    public uint Major {
      get { return mRep >> 16; }
    }

    public uint Minor {
      get { return mRep & 0xffff; }
    }

    public override string ToString() {
      return string.Format("{0}.{1}", Major, Minor);
    }

    uint mRep;
  }
}
