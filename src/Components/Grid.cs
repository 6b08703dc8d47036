/*
 * Draws an arena grid from line renderers: four border lines plus a line every five tiles in each
 * direction. Awake subscribes to Arena.SizeChanged, so nothing is drawn until the arena raises
 * that event. Each event calls SetSize with a tile size of 1. SetSize destroys every line it
 * created before, clears the three lists that track them, and then rebuilds the grid centered on
 * this object's position at its z.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Components {
    class Grid : MonoBehaviour {
        public LineRenderer LinePrefab;
        public Arena Arena;

        /// <summary>
        /// These lists keep every instantiated line so the next resize can destroy them; the
        /// capacities are only initial sizes.
        /// </summary>
        private List<LineRenderer> _borderLines = new List<LineRenderer>(4);
        private List<LineRenderer> _verticalLines = new List<LineRenderer>(50);
        private List<LineRenderer> _horizentalLines = new List<LineRenderer>(50);

        public void Awake() {
            Arena.SizeChanged += (sender, args) => {
                // The handler ignores its arguments and rereads Arena.Size.
                SetSize(Arena.Size.x, Arena.Size.y, 1);
            };
        }

        /// <summary>
        /// x sets the rect's height and y its width, so x bounds the horizontal lines and y the
        /// vertical ones.
        /// </summary>
        private void SetSize(float x, float y, float tileSize) {
            foreach (var line in _borderLines) {
                Destroy(line.gameObject);
            }

            foreach (var line in _verticalLines) {
                Destroy(line.gameObject);
            }

            foreach (var line in _horizentalLines) {
                Destroy(line.gameObject);
            }

            // Destroy is deferred until the end of the frame, so the lists are cleared now to stop
            // them holding lines that are about to be destroyed.
            _borderLines.Clear();
            _verticalLines.Clear();
            _horizentalLines.Clear();

            //Center it
            var rect = new Rect(0, 0, y * tileSize, x * tileSize);
            // Assigning center moves the rect without resizing it. For example, y=20 and x=10 at
            // the origin span -10..10 horizontally and -5..5 vertically.
            rect.center = transform.position;

            //Create the border lines
            var line1 = Instantiate(LinePrefab);
            line1.transform.SetParent(transform);
            // Left edge, from the bottom corner to the top corner at xMin.
            line1.SetPosition(0, new Vector3(rect.xMin, rect.yMin, transform.position.z));
            line1.SetPosition(1, new Vector3(rect.xMin, rect.yMax, transform.position.z));
            line1.transform.position = new Vector3(rect.xMin, rect.center.y, transform.position.z);
            _borderLines.Add(line1);

            var line2 = Instantiate(LinePrefab);
            line2.transform.SetParent(transform);
            // Right edge at xMax; line3 and line4 below are the top and bottom edges.
            line2.SetPosition(0, new Vector3(rect.xMax, rect.yMin, transform.position.z));
            line2.SetPosition(1, new Vector3(rect.xMax, rect.yMax, transform.position.z));
            line2.transform.position = new Vector3(rect.xMax, rect.center.y, transform.position.z);
            _borderLines.Add(line2);

            var line3 = Instantiate(LinePrefab);
            line3.transform.SetParent(transform);
            line3.SetPosition(0, new Vector3(rect.xMin, rect.yMax, transform.position.z));
            line3.SetPosition(1, new Vector3(rect.xMax, rect.yMax, transform.position.z));
            line3.transform.position = new Vector3(rect.center.x, rect.yMax, transform.position.z);
            _borderLines.Add(line3);

            var line4 = Instantiate(LinePrefab);
            line4.transform.SetParent(transform);
            line4.SetPosition(0, new Vector3(rect.xMin, rect.yMin, transform.position.z));
            line4.SetPosition(1, new Vector3(rect.xMax, rect.yMin, transform.position.z));
            line4.transform.position = new Vector3(rect.center.x, rect.yMin, transform.position.z);
            _borderLines.Add(line4);

            // Vertical lines start five tiles right of the left edge and step by five. With y=20
            // they sit at 5, 10, 15 and 20 tiles, and the last one coincides with the right
            // border.
            for (int i = 5; i <= y; i += 5) {
                var line = Instantiate(LinePrefab);
                line.transform.SetParent(transform);
                line.SetPosition(0, new Vector3(rect.xMin + i * tileSize, rect.yMin, transform.position.z));
                line.SetPosition(1, new Vector3(rect.xMin + i * tileSize, rect.yMax, transform.position.z));
                line.transform.position = new Vector3(rect.xMin, rect.center.y, transform.position.z);
                _verticalLines.Add(line);
            }

            // Horizontal lines count down from the top edge every five tiles. With x=10 they sit 5
            // and 10 tiles below yMax, and the last one lies on the bottom border.
            for (int i = 5; i <= x; i += 5) {
                var line = Instantiate(LinePrefab);
                line.transform.SetParent(transform);
                line.SetPosition(0, new Vector3(rect.xMin, rect.yMax - i * tileSize, transform.position.z));
                line.SetPosition(1, new Vector3(rect.xMax, rect.yMax - i * tileSize, transform.position.z));
                line.transform.position = new Vector3(rect.center.x, rect.yMax, transform.position.z);
                _horizentalLines.Add(line);
            }
        }
    }
}
