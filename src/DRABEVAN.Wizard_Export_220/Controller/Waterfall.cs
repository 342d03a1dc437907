/*
 * Describes a named waterfall element by row, column and RGB colour. It defines equality on all
 * six values and a hash built from the same values, so it can serve as a key in hash-based
 * collections.
 */
using DRABEVAN.Wizard_Export_220.Enumerations;
using System;

namespace DRABEVAN.Wizard_Export_220.Controller
{
    public class Waterfall : IEquatable<Waterfall>
    {
        public string Name { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public byte Color_R { get; set; }
        public byte Color_G { get; set; }
        public byte Color_B { get; set; }

        public bool Equals(Waterfall other)
        {
            if (Object.ReferenceEquals(other, null)) return false;

            if (Object.ReferenceEquals(this, other)) return true;

            // Name.Equals throws NullReferenceException when this instance's Name is null. A null
            // Name on the other side just makes the result false.
            return (Name.Equals(other.Name) &&
                    Row.Equals(other.Row) &&
                    Column.Equals(other.Column) && 
                    Color_R.Equals(other.Color_R) &&
                    Color_G.Equals(other.Color_G) &&
                    Color_B.Equals(other.Color_B));
        }

        public override int GetHashCode()
        {
            int hashInstObjName = Name == null ? 0 : Name.GetHashCode();
            int hashInstObjRow = Row.GetHashCode();
            int hashInstObjColumn = Column.GetHashCode();
            int hashInstObjR = Color_R.GetHashCode();
            int hashInstObjG = Color_G.GetHashCode();
            int hashInstObjB = Color_B.GetHashCode();

            // XOR lets values cancel each other: with an empty Name hash, all colours 0, Row 3 and
            // Column 5, the hash is 3^5 = 6, the same as Row 5 and Column 3. Equals still tells
            // the two apart.
            return hashInstObjName ^ hashInstObjRow ^ hashInstObjColumn ^ hashInstObjR ^ hashInstObjG ^ hashInstObjB;
        }
    }
}
