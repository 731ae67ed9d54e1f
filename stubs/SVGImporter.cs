// Stand-in for the SVG Importer asset (not the real asset): vector graphics that keep what is set on them.
using UnityEngine;

namespace SVGImporter {
    public class SVGAsset : Object { }

    public class SVGImage : Behaviour {
        public SVGAsset vectorGraphics { get; set; }
    }

    public class SVGRenderer : Component {
        public Color color { get; set; } = Color.white;
    }
}
