using UnityEngine;

/// <summary>
/// The battle grid: 12 x 7 cells of 128 units, each with what stands on it, and the road the
/// routes lay over it. A road cell counts as empty until something is placed on it.
/// </summary>
public class Map {
    public const int Width = 12;
    public const int Height = 7;
    public const int CellSize = 128;

    public struct PortalValue {
        public Integer2 grid;
        public int direction;
    }

    /// <summary>What stands on a cell. PATH frees a cell again, as EMPTY does.</summary>
    public static class GridType {
        public const int EMPTY = 0;
        public const int PATH = 0;
        public const int TOWER = 1;
        public const int OBSTACLE = 2;
        public const int RABBIT = 3;
        public const int START_POINT = 4;
        public const int PORTAL = 5;
        public const int LANDMINE = 6;
    }

    private int[,] gridTypes = new int[Width, Height];
    private int[,] road = new int[Width, Height];

    /// <summary>The centre of a cell, in the battle layers' space.</summary>
    public static Vector2 GetPositionByGrid(Integer2 grid) {
        return new Vector2(grid.x * CellSize + CellSize / 2, grid.y * CellSize + CellSize / 2);
    }

    public static bool IsInside(Integer2 grid) {
        return grid.x >= 0 && grid.x < Width && grid.y >= 0 && grid.y < Height;
    }

    /// <summary>The road bitmap of Route.AddRoadToGridMap: bit 0 left, 1 right, 2 down, 3 up.</summary>
    public void SetRoad(int[,] road) {
        this.road = road;
    }

    public int GetRoad(Integer2 grid) {
        return IsInside(grid) ? road[grid.x, grid.y] : 0;
    }

    public int GetGridType(Integer2 grid) {
        return IsInside(grid) ? gridTypes[grid.x, grid.y] : -1;
    }

    public void SetGridType(Integer2 grid, int type) {
        if (IsInside(grid)) {
            gridTypes[grid.x, grid.y] = type;
        }
    }

    public bool IsEmpty(Integer2 grid) {
        return GetGridType(grid) == GridType.EMPTY;
    }

    public bool IsRoad(Integer2 grid) {
        return GetRoad(grid) != 0;
    }

    public bool IsRabbit(Integer2 grid) {
        return GetGridType(grid) == GridType.RABBIT;
    }

    public bool IsPortal(Integer2 grid) {
        return GetGridType(grid) == GridType.PORTAL;
    }
}
