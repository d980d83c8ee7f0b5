using UnityEngine;

/// <summary>
/// A cell of the battle grid (12 x 7 cells of 128 units). The coordinates are mutable, and two
/// cells are equal when their coordinates are.
/// </summary>
public class Integer2 {
    public int x;
    public int y;

    public Integer2(int x, int y) {
        this.x = x;
        this.y = y;
    }

    public static Integer2 zero {
        get { return new Integer2(0, 0); }
    }

    public Integer2 Clone() {
        return new Integer2(x, y);
    }

    public override bool Equals(object obj) {
        Integer2 other = obj as Integer2;
        return other != null && other.x == x && other.y == y;
    }

    public override int GetHashCode() {
        return x * 31 + y;
    }

    public override string ToString() {
        return "(" + x + ", " + y + ")";
    }
}
