/*
 * Declares the callback signatures the toolbar uses to report user choices, plus the drawing
 * symmetry modes and tool kinds.
 */
namespace BELVOVEX.Symmetric {
	delegate void BoolHandler(bool value);
	delegate void ColorHandler(System.Drawing.Color value);
	delegate void Handler();
	delegate void IntHandler(int value);
	delegate void SymmetryHandler(Symmetries value);
	delegate void TongueHandler(string tongue);

	enum Symmetries {
		None,
		Vertical,
		Horizontal,
		Quadrilateral
	}

	enum Tools {
		Pencil,
		Eraser
	}
}
