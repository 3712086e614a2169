using System;
using System.Collections.Generic;
using System.Windows;

namespace StateManagers
{
    //CLASS THAT HOLDS A GRID POINT THAT CAN HAVE DEVICES ON IT... NOT ALL POINTS WILL HAVE DEVICES ON THEM...
    class T_GridStateManagerGridPoint
    {
        /// <summary>
        /// These are cell indices, not pixels. Pixel positions are turned into indices by dividing
        /// by the cell size and rounding down.
        /// </summary>
        public int XPosition;                                                   //X Index of this gridpoint
        public int YPosition;                                                   //Y Index of this gridpoint

        /// <summary>
        /// Compares XPosition and YPosition then determines whether both objects are the same object
        /// </summary>
        /// <param name="other_">Other Gird point to compare</param>
        /// <returns>Result of whether the points are the same value</returns>
        public bool Equals(T_GridStateManagerGridPoint other_)
        {
            // This overload does not override object.Equals, so == and List lookups on these
            // points still compare references, not positions.
            if (this.XPosition == other_.XPosition && this.YPosition == other_.YPosition)
            {
                return true;
            }
            return false;
        }
    }

    /// CLASS TO HANDLE WHERE ON THE LIVE WORKINGS PATCH WINDOW GRID SCREEN DEVICES CAN BE PLACED
    public class T_GridStateManager
    {
        /// <summary>
        /// The lock is static, so every manager instance waits on the same lock as all the others.
        /// </summary>
        private static object m_lock = new object();                                       //lock object for the class this allows me to guarantee thread safety! (INVALUABLE in concurrent programming)

        private bool m_isInitialised = false;                                              //if the grid is initialised
        private Point m_topLeft;                                                    //empty coord for the top left hand corner of the grid
        private Point m_bottomRight;                                                //point for the bottom right hand corner of the grid
        private Point m_gridSize;                                                   //the grid size (location of each grid square)

        private List<T_GridStateManagerGridPoint> m_gridList = new List<T_GridStateManagerGridPoint>();                    //OPTIMISATION: list of all grid points that i need to access regularly (less array iteration)

        private int m_xGridSquares;                                                        //the number of grid squares on the x axis
        private int m_yGridSquares;                                                        //the number of grid squares on the Y axis

        /// <summary>
        /// A true entry means the cell is occupied. Its bounds are always m_xGridSquares by
        /// m_yGridSquares.
        /// </summary>
        private bool[,] m_stateSpace; 

        enum r_quadrant : int { TOP, TOP_LEFT, LEFT, BOTTOM_LEFT, BOTTOM, BOTTOM_RIGHT, RIGHT, TOP_RIGHT }; 

        /// <summary>
        /// Constructor for the grid state manager
        /// </summary>
        /// <param name="size_">The size of the grid</param>
        /// <param name="gridSize_">Each grid Square size</param>
        public T_GridStateManager(Point size_, Point gridSize_)
        {
            //take lock to guarantee thread safety
            lock (m_lock)
            {
                //set initialised to true as we have set up the grid and are ready to use it
                m_isInitialised = true;

                //set initial top left hand corner
                m_topLeft.X = 0;
                // The grid always starts at the origin, so cell (0,0) covers pixels 0 up to one
                // cell size on each axis.
                m_topLeft.Y = 0;

                //Set bottom right
                m_bottomRight = size_;
                //Set grid size
                m_gridSize = gridSize_;

                //IF bottom right is not equal to a multiple of grid size than throw an exception this means that the programmer is evil.
                if ((m_bottomRight.X % m_gridSize.X) != 0 || (m_bottomRight.Y % m_gridSize.Y) != 0)
                {
                    // The size must be a whole number of cells, e.g. 400x300 with 20x20 cells
                    // gives 20x15. A zero cell size makes % return NaN, which also fails here
                    // before the later size check.
                    throw (new Exception("You screwed up your constructor..."));
                }

                //IF the either the xOrY is negative throw an exception this is impossible... currently!
                if (m_bottomRight.X < 0 || m_bottomRight.Y < 0)
                {
                    // A size like -40 with 20-pixel cells passes the multiple check, because the
                    // remainder is zero, and is stopped here.
                    throw (new Program.ProgrammersFaultException("Cannot have a negative going grid"));
                }

                //IF the grid setup has a grid square width or height less than or equal to 1 throw as exceptionm this is madness...
                if (gridSize_.X <= 1 || gridSize_.Y <= 1)
                {
                    throw (new Exception("Don't make grid size <= 1"));
                }

                //calculate the remaining aspects of the grid
                m_xGridSquares = (int)Math.Floor(m_bottomRight.X / m_gridSize.X);
                // Rounding down is exact here because divisibility was checked above.
                m_yGridSquares = (int)Math.Floor(m_bottomRight.Y / m_gridSize.Y);

                //set the state space bool
                m_stateSpace = new bool[m_xGridSquares, m_yGridSquares];
            }
        }

        /// <summary>
        /// Function that returns where the nearest Unnocupied grid point is... this is the mother hen...
        /// </summary>
        /// <param name="pointRequested_">The point requested...</param>
        /// <returns>The new Point...</returns>
        public Point RequestNew(Point pointRequested_)
        {
            //obtain lock
            lock (m_lock)
            {
                //Translate the point to grid point and run a check that the point is in range
                if (!this.InRange(TranslatePointToGridPoint(pointRequested_)))
                {
                    // The point is checked as a cell index. With a 400-pixel width, x = 400 maps
                    // to index 20, which is out of range.
                    throw (new Program.ProgrammersFaultException("Tried to add a device to the grid out of range"));
                }
                //returned the derived point from a function that tries to find the point nearest to the point requested - yay!
                T_GridStateManagerGridPoint m_pointRequested = FindNearestUnoccupiedGridPoint(pointRequested_);
                //set this grid point to occupied so nothing else can sneak in
                this.SetGridPoint(m_pointRequested, true);
                //add this new point to the grid list
                m_gridList.Add(m_pointRequested);
                //return on which point the device is to be found at.
                return (TranslateGridPointToPoint(m_pointRequested));
            }
        }

        /// <summary>
        /// This function returns the position of the nearest available gridpoint which is not currently targeted by ANY device
        /// </summary>
        /// <param name="fromPoint_">The original location of the device</param>
        /// <param name="toPoint_">The intended target location of the device</param>
        /// <returns>The nearest valid grid point to the new point requested</returns>
        public Point RequestMove(Point fromPoint_, Point toPoint_)
        {
            //obtain lock
            lock (m_lock)
            {
                //Translate each point and store it
                T_GridStateManagerGridPoint m_currentPoint = this.TranslatePointToGridPoint(fromPoint_);
                T_GridStateManagerGridPoint m_targetPoint = this.TranslatePointToGridPoint(toPoint_);

                //this means that the point which you were moving to is going to alter nothing (as you have not moved so return signifying this)
                if (m_currentPoint.Equals(m_targetPoint))
                {
                    // A move within the same cell returns that cell's centre and leaves occupancy
                    // untouched. The source is not checked for a device in this case.
                    return this.TranslateGridPointToPoint(m_currentPoint);
                }

                //IF the point you want to move from doesn't exist (apparently) throw an exception as this is not allowed
                if (!DeviceExistsInGridLocation(m_currentPoint))
                {
                    // The source cell must be occupied. A source point outside the grid fails
                    // earlier, inside the array lookup.
                    throw (new Program.ProgrammersFaultException("Source point does not exist in Grid"));
                }

                //set the point you are currently in to unoccupied
                SetGridPoint(m_currentPoint, false);
                //perform a try catch to catch the exception for use memory safety and pass it on below
                try
                {
                    //destination target is set to the nearest available gridpoint to the position requested
                    m_targetPoint = FindNearestUnoccupiedGridPoint(toPoint_);
                }
                catch (Program.ProgrammersFaultException ex)
                {
                    //finally if you cannot create an alternative point set the current grid point back to the state it was previously in and return the exception  THIS HAS NOW DONE NOTHING.
                    SetGridPoint(m_currentPoint, true);
                    // The source cell is marked occupied again before rethrowing, so a failed
                    // search leaves occupancy as it was.
                    throw ex;
                }
                // The source was cleared before the search, so the nearest free cell found may be
                // the cell the device just left.
                SetGridPoint(m_targetPoint, true);
                m_gridList.Add(m_targetPoint);
                this.RemoveFromGridList(m_currentPoint);
                return (TranslateGridPointToPoint(m_targetPoint));
            }
        }

        /// <summary>
        /// There is no range check here, so a point outside the grid throws the array's
        /// IndexOutOfRangeException rather than the exception below.
        /// </summary>
        public void RequestDelete(Point deletePoint_)
        {
            lock (m_lock)
            {
                //translate the device point to grid point and set it for manipulation in  local variable
                T_GridStateManagerGridPoint m_deletePoint = this.TranslatePointToGridPoint(deletePoint_);
                //run a check that the device exists in grid position.
                if (!this.DeviceExistsInGridLocation(m_deletePoint))
                {
                    throw (new Program.ProgrammersFaultException("No device at the point where you want to delete the device"));
                }
                //IF they do then proceed to set the grid point to invalid
                this.SetGridPoint(m_deletePoint, false);
                //remove the point from the gird list so it is no longer targeted in next "find nearest point" request
                RemoveFromGridList(m_deletePoint);
            }
        }

        /// <summary>
        /// increase the x of the grid
        /// </summary>
        /// <param name="size">the amount to increase the grid size by on the X axis</param>
        public void IncreaseX(double size)
        {
            lock (m_lock)
            {
                // The grid always grows by the absolute size. The sign only decides on which side
                // the new empty cells appear.
                m_bottomRight.X = m_bottomRight.X += Math.Abs(size);

                // Only whole new cells are counted. With 20-pixel cells, growing by 10 adds no
                // column but still moves the edge, and a second 10 adds one.
                int difference = (int)Math.Floor(m_bottomRight.X/m_gridSize.X) - m_xGridSquares;
                int tempXGridSquares = m_xGridSquares;

                m_xGridSquares = difference + m_xGridSquares;

                bool[,] temp = new bool[m_xGridSquares, m_yGridSquares];
                int count = 0;

                if (Math.Sign(size) < 0)
                {
                    // A negative size shifts every old column right by the number of new columns.
                    // For example, -40 with 20-pixel cells moves an occupied cell 3 to cell 5, so
                    // the empty columns open on the left.
                    count = difference;
                }

                // Only the old columns are copied. New columns start unoccupied.
                for (int i = 0; i < tempXGridSquares; i++)
                {
                    for (int j = 0; j < m_yGridSquares; j++)
                    {
                        temp[i + count, j] = m_stateSpace[i,j];
                    }
                }
                m_stateSpace = temp;
            }
        }

        /// <summary>
        /// increase the y of the grid
        /// </summary>
        /// <param name="size">the amount to increase the grid size by on the Y axis</param>
        public void IncreaseY(double size)
        {
            lock (m_lock)
            {
                m_bottomRight.Y = m_bottomRight.Y += Math.Abs(size);

                // Same as IncreaseX, on the Y axis. A negative size pushes old rows down and opens
                // empty rows at the top.
                int difference = (int)Math.Floor(m_bottomRight.Y / m_gridSize.Y) - m_yGridSquares;
                int tempYGridSquares = m_yGridSquares;

                m_yGridSquares = difference + m_yGridSquares;

                bool[,] temp = new bool[m_xGridSquares, m_yGridSquares];
                int count = 0;

                if (Math.Sign(size) < 0)
                {
                    count = difference;
                }

                for (int i = 0; i < m_xGridSquares; i++)
                {
                    for (int j = 0; j < tempYGridSquares; j++)
                    {
                        temp[i, j + count] = m_stateSpace[i, j];
                    }
                }
                m_stateSpace = temp;
            }
        }

        /// <summary>
        /// Function to determine whether or not a device exists in the location sent to the function
        /// </summary>
        /// <param name="testCase">Grid Location which you would like to test</param>
        /// <returns>Returns whether or not there is a device in the gird position</returns>
        private bool DeviceExistsInGridLocation(T_GridStateManagerGridPoint testCase)
        {
            // There is no bounds check, so indices outside the array throw
            // IndexOutOfRangeException.
            if (m_stateSpace[testCase.XPosition, testCase.YPosition])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Translates a grid point into a an actual point in the XAML
        /// </summary>
        /// <param name="m_gridOutput">Grid Point to translate</param>
        /// <returns>Returns the translated point</returns>
        private Point TranslateGridPointToPoint(T_GridStateManagerGridPoint m_gridOutput)
        {
            Point ret = new Point();
            // This returns the cell's centre, e.g. cell (3,2) with 20x20 cells maps to (70,50).
            ret.X = (m_gridOutput.XPosition * m_gridSize.X) + (m_gridSize.X / 2);
            ret.Y = (m_gridOutput.YPosition * m_gridSize.Y) + (m_gridSize.Y / 2);
            return ret;
        }

        /// <summary>
        /// Translates a UI point into a multidimensional point
        /// </summary>
        /// <param name="input">Point to be translated </param>
        /// <returns>Translated grid point</returns>
        private T_GridStateManagerGridPoint TranslatePointToGridPoint(Point input)
        {
            T_GridStateManagerGridPoint ret = new T_GridStateManagerGridPoint();
            // Floor, not truncation, sends -5 to index -1, which InRange rejects. A cast alone
            // would give 0.
            ret.XPosition = (int)Math.Floor(input.X / this.m_gridSize.X);
            ret.YPosition = (int)Math.Floor(input.Y / this.m_gridSize.Y);
            return ret;
        }

        /// <summary>
        /// Function to find the nearest unoccupied grid point to where the device currently exists
        /// </summary>
        /// <param name="pointRequested_">The point that has been requested... this is temporarily stepped outside of grid lines (hater, haters will hate the...)</param>
        /// <returns>Returns a point in grid coordiantes to move the device into.</returns>
        private T_GridStateManagerGridPoint FindNearestUnoccupiedGridPoint(Point pointRequested_)
        {
            //Remember if x or y is greater than greatest grid point we cannot deal... here you can just shrink the grid so this is an invalid point
            if (!this.InRange(TranslatePointToGridPoint(pointRequested_)))
            {
                throw (new Program.ProgrammersFaultException("Targeted destination point out of bounds"));
            }
            //IF the point doesnt exist return the point and we are done... this should happen quite rarely but you never know...
            if (!DeviceExistsInGridLocation(TranslatePointToGridPoint(pointRequested_)))
            {
                // If the requested cell is free, it is returned as is without any search.
                return TranslatePointToGridPoint(pointRequested_);
            }
            else
            {
                // The first ring probes 8 directions 45 degrees apart. Each later ring doubles the
                // count to 16, then 32, and so on.
                double m_angleIncr = (Math.PI / 4);     //used to determine the spacing between grid points        
                // The radius grows from half a cell width in steps of one cell width. It uses only
                // the X cell size, even for vertical steps.
                double m_searchRadius = m_gridSize.X / 2;
                double m_accumulatedAngle;

                bool isValid;
                do
                {
                    //the following tries to find an alternative point in 45 degree increments around a circle centred on the grid point
                    m_accumulatedAngle = 0;

                    // The search keeps going only while some in-range probe on the last ring hit
                    // an occupied cell. Probes outside the grid neither stop nor extend it.
                    isValid = true;
                    while (m_accumulatedAngle < (2 * Math.PI))
                    {
                        Point m_newPoint = new Point();
                        m_newPoint = pointRequested_;
                        Point tempPoint = PolarToCartesian(m_accumulatedAngle, m_searchRadius);

                        m_newPoint.Offset(tempPoint.X, tempPoint.Y);

                        // A probe can land back in the requested cell or in an already seen cell.
                        // Such probes just count as occupied.
                        T_GridStateManagerGridPoint potentialDestination = this.TranslatePointToGridPoint(m_newPoint);
                        if (InRange(potentialDestination))
                        {
                            if (!DeviceExistsInGridLocation(potentialDestination))
                            {
                                return (potentialDestination);
                            }
                            else
                            {
                                // The first free in-range probe wins, in order of increasing
                                // angle. So among cells on one ring, the order of directions
                                // decides which one is picked.
                                isValid = false;
                            }
                        }
                        m_accumulatedAngle += m_angleIncr;
                    }
                    m_searchRadius += m_gridSize.X;
                    m_angleIncr /= 2;
                } while (!isValid);

                //this should never be reached as its outside of the boundary of the grid squares but is accounted for (wink wink nudge nudge...)
                throw new Exception("Outside of grid square boundaries -  you are PROBABLY out of space and should have expanded the grid...");
            }
        }

        /// <summary>
        /// Translates grid co-ords into standard co-ordiantes using trig...
        /// </summary>
        /// <param name="m_accumulatedAngle">The angle which has elapsed since you started searchin around the circle</param>
        /// <param name="m_searchRadius">This was a freebie I didnt know I had!</param>
        /// <returns></returns>
        private Point PolarToCartesian(double m_accumulatedAngle, double m_searchRadius)
        {
            Point ret = new Point();
            // WPF's Y axis points down, so increasing the angle sweeps clockwise on screen,
            // starting from the right.
            ret.X = m_searchRadius * Math.Cos(m_accumulatedAngle);
            ret.Y = m_searchRadius * Math.Sin(m_accumulatedAngle);
            return ret;
        }

        /// <summary>
        /// Determines whether or not a point is in range...
        /// </summary>
        /// <param name="gridPoint_">point to test</param>
        /// <returns>Returns whether or not the point is in range</returns>
        private bool InRange(T_GridStateManagerGridPoint gridPoint_)
        {
            // The upper bound comes from the rounded-down edge, so it equals the array size even
            // after a growth of less than one cell.
            if(gridPoint_.XPosition >= this.TranslatePointToGridPoint(this.m_bottomRight).XPosition || gridPoint_.YPosition >= this.TranslatePointToGridPoint(this.m_bottomRight).YPosition || gridPoint_.XPosition < 0 || gridPoint_.YPosition < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rotate to vector clockwise by an angle
        /// </summary>
        /// <param name="m_vector">The vector to okay</param>
        /// <param name="m_angle">The angle to rotate the point by</param>
        /// <returns></returns>
        private Vector rotateVector(Vector m_vector, double m_angle)
        {
            Vector ret = new Vector();
            ret.X = (Math.Cos(m_angle) * m_vector.X) - (Math.Sin(m_angle) * m_vector.Y);
            ret.Y = (Math.Sin(m_angle) * m_vector.X) + (Math.Cos(m_angle) * m_vector.Y);
            return ret;
        }

        /// <summary>
        /// NON THREAD SAFE IN ISOLATION
        /// removes an item from the grid list
        /// </summary>
        /// <param name="gridPoint_">Point to be removed</param>
        private void RemoveFromGridList(T_GridStateManagerGridPoint gridPoint_)
        {
            foreach (T_GridStateManagerGridPoint myPoint in m_gridList)
            {
                if (myPoint == gridPoint_)          
                {
                    m_gridList.Remove(myPoint);
                }
                return;
            }
            throw (new Program.ProgrammersFaultException("Item to remove from grid list not in the grid list..."));
        }

        /// <summary>
        /// Therer are numerous accesses to the grid state object this abstracts this function away to allow for are encapsulation reuse of code and refactoring potential
        /// </summary>
        /// <param name="point_">the position on the grid to edit</param>
        /// <param name="p">true or false to value to set the position to</param>
        private void SetGridPoint(T_GridStateManagerGridPoint point_, bool p)
        {
            // Callers must pass in-range indices. There is no check here.
            m_stateSpace[point_.XPosition, point_.YPosition] = p;
        }
    }
}
