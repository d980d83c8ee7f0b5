/*
 * Models one enemy route on an integer grid as a start cell plus straight phases, each with a
 * direction (0 left x-1, 1 right x+1, 2 down y-1, 3 up y+1), a step count and an underground flag.
 * It also spawns a queue of enemies onto that route. AddPhase builds the route and keeps its cell
 * length and loop length. GetPosition and GetDirection replay the phases from the start cell,
 * wrapping indexes on looping routes. AddRoadToGridMap and AddPortalValueToList replay them to
 * write road bits and portals, and Update spawns once a classification list is handed over.
 */
using UnityEngine;
using System.Collections.Generic;

public class Route {
    /// <summary>
    /// Shared by all routes: each constructor takes the current value as its index and then
    /// increments it, so routes are numbered from 0 in creation order.
    /// </summary>
    public static int count = 0;
    /// <summary>
    /// One straight run of step cells in one direction; an underground run draws no road unless
    /// AddRoadToGridMap is told to ignore portals.
    /// </summary>
    private struct Phase
    {
        public int direction;
        public int step;
        public bool underground;
    }

    private int index;
    private bool loop;
    private bool lairRoute;
    private Integer2 startGrid;
    private List<Phase> phases;
    /// <summary>
    /// Sum of the steps from the loop-entry phase onward; GetPosition and GetDirection subtract it
    /// to wrap indexes that run past length.
    /// </summary>
    private int loopLength;
    private bool active;
    /// <summary>
    /// Cells on the route, start cell included: for example, phases right 3 then up 2 give 1 + 3 +
    /// 2 = 6.
    /// </summary>
    private int length;

    // incubator
    private int incubateCounter;
    /// <summary>
    /// Enemies still to spawn, front first; Update removes each one as it spawns. incubateCounter
    /// above counts Update calls until the next spawn and starts at 0, so the first enemy appears
    /// on the first Update after a list is set.
    /// </summary>
    private List<char> incubateClassifications;
    /// <summary>
    /// Picks the hit-point entry in theme and challenge modes; only ToIncubateEnemyTheme sets it.
    /// </summary>
    private int incubateScope;

    public Route(Integer2 startGrid, bool lairRoute)
    {
        this.startGrid = startGrid;
        this.lairRoute = lairRoute;
        this.active = true;
        this.length = 0;
        this.index = count++;
    }

    /// <summary>
    /// Spawns at most one enemy per call while the route is active and has queued classifications,
    /// then waits Constant.Incubate_Interval further calls before the next.
    /// </summary>
    public void Update()
    {
        if (active && incubateClassifications != null && incubateClassifications.Count > 0)
        {
            if (incubateCounter <= 0)
            {
                // The mode decides both where hit points are read from and what happens after the
                // last spawn.
                int mode = GameManager.GetInstance().GetMode();
                if (mode == Constant.Game_Mode_Theme || mode == Constant.Game_Mode_Challenge)
                {
                    int hp = DataDictionary.GetInstance().GetInt(GameManager.GetInstance().enemyComboXml, new string[] {
                        incubateClassifications[0].ToString(), "HitPoint", "Scope" + incubateScope, "Theme" });

                    new Enemy(incubateClassifications[0], GameManager.GetInstance().GetStage(), hp, this);
                    incubateClassifications.RemoveAt(0);
                    if (incubateClassifications.Count > 0)
                    {
                        incubateCounter = Constant.Incubate_Interval;
                    }
                    else
                    {
                        // Theme and challenge routes stay active after their queue empties; the
                        // count raised here is lowered again by OnLairDestroyed.
                        GameManager.GetInstance().IncubateNumberIncrease(index);
                    }
                }
                else if (mode == Constant.Game_Mode_Minute)
                {
                    // Minute mode keys hit points by classification and current stage rather than
                    // by scope.
                    int hp = DataDictionary.GetInstance().GetInt(GameManager.GetInstance().enemyXml, new string[] {
                        "HitPoint", incubateClassifications[0].ToString(), GameManager.GetInstance().GetStage(),
                        "Minute" });

                    new Enemy(incubateClassifications[0], GameManager.GetInstance().GetStage(), hp, this);
                    incubateClassifications.RemoveAt(0);
                    if (incubateClassifications.Count > 0)
                    {
                        incubateCounter = Constant.Incubate_Interval;
                    }
                    else
                    {
                        // Minute routes simply switch off once their queue is empty.
                        active = false;
                    }
                }
                else
                {
                    Debug.LogError("Invalid game mode: " + mode);
                }

                // Played on every spawn attempt, whichever mode branch ran.
                GameManager.GetInstance().ac.PlaySound(ResAndObj.audioIncubate);
            }
            else
            {
                incubateCounter--;
            }
        }
    }

    /// <summary>
    /// Deactivates the route so Update spawns nothing more. Only when the queue has been fully
    /// spawned does it undo the IncubateNumberIncrease made at that moment; with enemies still
    /// queued or no queue ever set, only the flag changes.
    /// </summary>
    public void OnLairDestroyed()
    {
        if (incubateClassifications != null && incubateClassifications.Count <= 0)
        {
            GameManager.GetInstance().IncubateNumberDecrease(index);
        }
        this.active = false;
    }

    public Integer2 GetStartGrid()
    {
        return this.startGrid.Clone();
    }

    public bool IsLoop()
    {
        return this.loop;
    }

    public bool IsLairRoute()
    {
        return this.lairRoute;
    }

    public int GetLength()
    {
        return this.length;
    }

    public int GetLoopLength()
    {
        return this.loopLength;
    }

    public bool IsActive()
    {
        return this.active;
    }

    /// <summary>
    /// Appends a phase and updates the counters. The first phase adds one extra cell for the start
    /// grid and the loop-entry phase removes one. Example: right 3 gives length 4, then up 2 with
    /// loopEnter gives 4 - 1 + 2 = 5 and loopLength 2.
    /// </summary>
    public void AddPhase(int direction, int step, bool underground, bool loopEnter)
    {
        if (this.phases == null)
        {
            this.phases = new List<Route.Phase>();
        }
        if (loopEnter)
        {
            this.loop = true;
            this.length--;
        }
        // Runs after loopEnter is handled, so the entry phase's own steps count toward loopLength.
        if (this .loop)
        {
            this.loopLength += step;
        }
        // Counts the start cell once, on the first phase only.
        if(this .phases .Count<=0)
        {
            this.length++;
        }
        this.length += step;
        Phase phase;
        phase.direction = direction;
        phase.step = step;
        phase.underground = underground;
        this.phases.Add(phase);
    }

    /// <summary>
    /// Stores the list reference itself, so Update's removals empty the caller's list; spawning
    /// starts on the next Update.
    /// </summary>
    public void ToIncubateEnemyTheme(List<char> classification, int scope)
    {
        this.incubateClassifications = classification;
        this.incubateScope = scope;
    }

    /// <summary>
    /// Same as the theme variant but leaves incubateScope unchanged.
    /// </summary>
    public void ToIncubateEnemyMinute(List<char> classification)
    {
        this.incubateClassifications = classification;
    }

    /// <summary>
    /// Returns the cell at a position along the route. An empty route, a negative index, a
    /// non-positive loop length, or an index at or past length on a non-looping route logs an error
    /// and returns Integer2.zero.
    /// </summary>
    public Integer2 GetPosition(int index)
    {
        if (this.phases == null || this.phases.Count <= 0)
        {
            Debug.LogError("Try to access an empty route.");
            return Integer2.zero;
        }
        if (index < 0)
        {
            Debug.LogError("Index(" + index + ") is out of bound of the route(" + GetLength() + ").");
            return Integer2.zero;
        }
        if (this.loop)
        {
            if (this.loopLength <= 0)
            {
                Debug.LogError("Invalid loop length: " + this.loopLength);
                return Integer2.zero;
            }
            // Example: length 5 and loopLength 2 turn index 6 into 4, and index 7 into 5 and then
            // 3, landing in the looping tail.
            while (index >= length)
            {
                index -= loopLength;
            }
        }
        else
        {
            if (index >= length)
            {
                Debug.LogError("Index(" + index + ") is out of bound of the route(" + GetLength() + ").");
                return Integer2.zero;
            }
        }
        // Each pass either spends the rest of counter inside the current phase, which ends the
        // walk, or spends the phase's full step and moves on. Example: right 3, up 2, index 5: x
        // += 3 leaves 2, then y += 2, giving start + (3, 2).
        int counter = index;
        Integer2 tracer = new Integer2(this.startGrid.x, this.startGrid.y);
        int i = 0;
        while (counter > 0)
        {
            if (i >= this.phases.Count)
            {
                Debug.LogError("Index(" + index + ") is out of bound of the route(" + GetLength() + ").");
                return Integer2.zero;
            }
            int direction = this.phases[i].direction;
            int step;
            // When counter equals the step, i is not advanced, but counter drops to 0 and the walk
            // ends anyway.
            if (counter <= this.phases[i].step)
            {
                step = counter;
            }
            else
            {
                step = this.phases[i].step;
                i++;
            }
            switch (direction)
            {
                case 0:
                    tracer.x -= step; // left
                    break;
                case 1:
                    tracer.x += step; // right
                    break;
                case 2:
                    tracer.y -= step; // down
                    break;
                case 3:
                    tracer.y += step; // up
                    break;
                default:
                    Debug.LogError("Invalid direction: " + direction);
                    break;
            }
            counter -= step;
        }
        return tracer;
    }

    /// <summary>
    /// Returns the direction of travel out of the cell at index, so on a non-looping route the last
    /// cell (length - 1) is rejected. Errors are handled as in GetPosition but return 0.
    /// </summary>
    public int GetDirection(int index)
    {
        if (this.phases == null || this.phases.Count <= 0)
        {
            Debug.LogError("Trying to access an empty route.");
            return 0; // left
        }
        if (index < 0)
        {
            Debug.LogError("Index(" + index + ") is out of bound of the route(" + GetLength() + ").");
            return 0; // left
        }
        if (this.loop)
        {
            if (this.loopLength <= 0)
            {
                Debug.LogError("Invalid loop length: " + this.loopLength);
                return 0; // left
            }
            while (index >= length)
            {
                index -= loopLength;
            }
        }
        else
        {
            if (index >= length - 1)
            {
                Debug.LogError("Index(" + index + ") is out of bound of the route(" + GetLength() + ").");
                return 0; // left
            }
        }
        int i = 0; // phases idx
        int dir = phases[0].direction;
        int step = phases[0].step;
        // Uses one step per cell up to and including index and moves to the next phase when the
        // current one runs out. Example: right 3, up 2: indexes 0 to 2 give 1 (right), and the
        // corner cell 3 gives 3 (up).
        for (int j = 0; j < index + 1; j++)
        {
            if (step <= 0)
            {
                i++;
                dir = phases[i].direction;
                step = phases[i].step;
            }
            step--;
        }
        return dir;
    }

    /// <summary>
    /// OR-s connection bits into map cells: bit 0 left, bit 1 right, bit 2 down, bit 3 up. Each
    /// move sets the exit bit of the cell left and the opposite bit of the cell entered, so a
    /// corner cell, which ends one phase and starts the next, gets both bits. Underground phases
    /// mark nothing unless ignorePortal is set but still move the tracer. The array is changed in
    /// place and also returned.
    /// </summary>
    public int[,] AddRoadToGridMap(int[,] map, bool ignorePortal)
    {
        Integer2 tracer = this.startGrid.Clone();
        if (this.phases != null)
        {
            foreach (Phase phase in this.phases)
            {
                // i runs from 0 to step inclusive (step + 1 cells); the tracer stays put at i ==
                // step, so the next phase starts on this end cell.
                for (int i = 0; i <= phase.step; i++)
                {
                    switch (phase.direction)
                    {
                        case 0:
                            if (ignorePortal || !phase.underground)
                            {
                                if (i > 0)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 1;
                                }
                                if (i < phase.step)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 0;
                                }
                            }
                            if (i != phase.step)
                            {
                                tracer.x--;
                            }
                            break;
                        case 1:
                            if (ignorePortal || !phase.underground)
                            {
                                if (i > 0)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 0;
                                }
                                if (i < phase.step)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 1;
                                }
                            }
                            if (i != phase.step)
                            {
                                tracer.x++;
                            }
                            break;
                        case 2:
                            if (ignorePortal || !phase.underground)
                            {
                                if (i > 0)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 3;
                                }
                                if (i < phase.step)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 2;
                                }
                            }
                            if (i != phase.step)
                            {
                                tracer.y--;
                            }
                            break;
                        case 3:
                            if (ignorePortal || !phase.underground)
                            {
                                if (i > 0)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 2;
                                }
                                if (i < phase.step)
                                {
                                    map[tracer.x, tracer.y] |= 1 << 3;
                                }
                            }
                            if (i != phase.step)
                            {
                                tracer.y++;
                            }
                            break;
                        default:
                            Debug.LogError("Invalid direction: " + phase.direction);
                            break;
                    }
                }
            }
        }
        return map;
    }

    /// <summary>
    /// Adds a portal wherever the route switches between surface and underground, at the end cell
    /// of the previous phase. Going down, the portal takes the previous phase's direction; coming
    /// up, it takes the reverse of the new phase's direction. Cells the game map already reports as
    /// portals are skipped.
    /// </summary>
    public void AddPortalValueToList(List<Map.PortalValue> portals)
    {
        Integer2 tracer = this.startGrid.Clone();
        bool underground = false;
        // Stays 0 if the very first phase is underground, since there is no previous phase.
        int lastDir = 0;
        if (this.phases != null)
        {
            foreach (Phase phase in this.phases)
            {
                if (!underground && phase.underground)
                {
                    if (!GameManager.GetInstance().map.IsPortal(tracer))
                    {
                        portals.Add(new Map.PortalValue() { grid = tracer.Clone(), direction = lastDir });
                    }
                }
                else if (underground && !phase.underground)
                {
                    if (!GameManager.GetInstance().map.IsPortal(tracer))
                    {
                        portals.Add(new Map.PortalValue() { grid = tracer.Clone(), direction = ToolSet.ReverseDirection(phase.direction) });
                    }
                }
                // Whole phases are applied at once, since only phase boundaries matter here.
                switch (phase.direction)
                {
                    case 0:
                        tracer.x -= phase.step;
                        break;
                    case 1:
                        tracer.x += phase.step;
                        break;
                    case 2:
                        tracer.y -= phase.step;
                        break;
                    case 3:
                        tracer.y += phase.step;
                        break;
                    default:
                        Debug.LogError("Invalid direction: " + phase.direction);
                        break;
                }
                lastDir = phase.direction;
                underground = phase.underground;
            }
        }
    }
}
