/*
 * Builds a menu-strip toolbar of image buttons, a four-way symmetry switch, a colour swatch, a
 * palette and a brush-size spinner, and passes user actions to its owner through delegates and
 * events. The owner's setters (BrushSize, Symmetry, Color, CanUndo, CanRedo) update the controls.
 * Symmetry clicks and palette picks first update the toolbar's own display through those setters,
 * then invoke SymmetrySet or ColorSet. The owner must attach those delegates and the button events
 * before the controls are used, because they are invoked without a null check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BELVOVEX.Vital;

namespace BELVOVEX.Symmetric {

	class ToolBar : MenuStrip {
		NumericUpDown brushSizeSpin;
		ToolStripControlHost brushSizeSpinHost;
		public IntHandler BrushSizeSet;

		public int BrushSize {
			get {
				return (int)brushSizeSpin.Value;
			}
			set {
				// Clamps into the spinner's 1–99 range: 150 gives Min(150, 99) = 99, and 0 gives
				// Max(0, 1) = 1. A real change also fires ValueChanged, so BrushSizeSet runs for
				// values set in code too.
				brushSizeSpin.Value = Math.Max(Math.Min(value, brushSizeSpin.Maximum), brushSizeSpin.Minimum);
			}
		}

		void SetBrushSize(object o, EventArgs e) {
			BrushSizeSet((int)brushSizeSpin.Value);
		}

		Dictionary<Symmetries, SymButton> symSwitch;
		Symmetries symmetry;

		public SymmetryHandler SymmetrySet;

		public Symmetries Symmetry {
			get {
				return symmetry;
			}
			// The old button is unchecked before the new one is checked, so setting the current
			// value again leaves its button checked. The value must have a button registered in
			// symSwitch.
			set {
				symSwitch[symmetry].Checked = false;
				symSwitch[value].Checked = true;
				symmetry = value;
			}
		}

		/// <summary>
		/// The display is updated before the owner is told, so SymmetrySet sees the toolbar already
		/// showing the new mode.
		/// </summary>
		void SwitchSymmetry(Symmetries to) {
			Symmetry = to;
			SymmetrySet(to);
		}

		/// <summary>
		/// Each symmetry button reports its own fixed mode through SymClick, which leads to
		/// SwitchSymmetry.
		/// </summary>
		void AddSymButton(Symmetries to, string title, string icon) {
			symSwitch[to] = new SymButton(to, title, icon);
			symSwitch[to].SymClick += SwitchSymmetry;
			Items.Add(symSwitch[to]);
		}

		Palette palette;
		ToolStripControlHost paletteHost;
		PictureBox colorBox;
		ToolStripControlHost colorBoxHost;

		public Color Color {
			get {
				return colorBox.BackColor;
			}
			set {
				colorBox.BackColor = value;
			}
		}

		void PickColor(Color c) {
			Color = c;
			ColorSet(c);
		}

		public ColorHandler ColorSet;

		ToolButton openButton;
		public event Handler OpenClicked;

		ToolButton saveButton;
		public event Handler SaveClicked;

		ToolButton copyButton;
		public event Handler CopyClicked;

		ToolButton undoButton;
		public event Handler UndoClicked;

		/// <summary>
		/// The undo button's Enabled state itself holds this flag; no separate field is kept.
		/// </summary>
		public bool CanUndo {
			get {
				return undoButton.Enabled;
			}
			set {
				undoButton.Enabled = value;
			}
		}

		ToolButton redoButton;
		public event Handler RedoClicked;

		public bool CanRedo {
			get {
				return redoButton.Enabled;
			}
			set {
				redoButton.Enabled = value;
			}
		}

		ToolButton traceButton;
		public event Handler TraceClicked;

		ToolTip tip;

		public ToolBar() {
			ShowItemToolTips = true;
			tip = new ToolTip();
			tip.InitialDelay = 1000;

			openButton = new ToolButton("Open", "Open");
			Items.Add(openButton);
			// The lambda reads OpenClicked when the button is clicked, so subscribers added after
			// construction are still called.
			openButton.Clicked += () => OpenClicked();

			saveButton = new ToolButton("Save", "Save");
			Items.Add(saveButton);
			saveButton.Clicked += () => SaveClicked();

			copyButton = new ToolButton("Copy", "Copy");
			Items.Add(copyButton);
			copyButton.Clicked += () => CopyClicked();

			Items.Add(new ToolStripSeparator());

			undoButton = new ToolButton("Undo", "Undo");
			Items.Add(undoButton);
			undoButton.Clicked += () => UndoClicked();

			redoButton = new ToolButton("Redo", "Redo");
			Items.Add(redoButton);
			redoButton.Clicked += () => RedoClicked();

			Items.Add(new ToolStripSeparator());

			symSwitch = new Dictionary<Symmetries, SymButton>();
			AddSymButton(Symmetries.None, "No symmetry", "None");
			AddSymButton(Symmetries.Vertical, "Vertical symmetry", "Vertical");
			AddSymButton(Symmetries.Horizontal, "Horizontal symmetry", "Horizontal");
			AddSymButton(Symmetries.Quadrilateral, "Quadrilateral symmetry", "Quadrilateral");

			Items.Add(new ToolStripSeparator());

			traceButton = new ToolButton("Trace", "Trace");
			Items.Add(traceButton);
			traceButton.Clicked += () => TraceClicked();

			colorBox = new PictureBox();
			colorBox.BorderStyle = BorderStyle.Fixed3D;
			// The toolbar keeps a hosted control's own size, so the swatch is given its height too.
			colorBox.ClientSize = new Size(16, 16);
			tip.SetToolTip(colorBox, Own.Line("Current color"));
			colorBoxHost = new ToolStripControlHost(colorBox);
			// Right-aligned items are laid out from the right edge in the order they are added.
			// The swatch is therefore rightmost, with the palette and then the spinner to its
			// left.
			colorBoxHost.Alignment = ToolStripItemAlignment.Right;
			colorBoxHost.Margin = new Padding(0, 1, 2, 1);
			Items.Add(colorBoxHost);

			palette = new Palette();
			palette.Picked += PickColor;
			tip.SetToolTip(palette, Own.Line("Color select"));
			paletteHost = new ToolStripControlHost(palette);
			paletteHost.Alignment = ToolStripItemAlignment.Right;
			Items.Add(paletteHost);

			brushSizeSpin = new NumericUpDown();
			brushSizeSpin.Minimum = 1;
			brushSizeSpin.Maximum = 99;
			// This is subscribed after Minimum is raised to 1, so the automatic bump of the
			// initial value does not call BrushSizeSet before it is assigned.
			brushSizeSpin.ValueChanged += SetBrushSize;
			tip.SetToolTip(brushSizeSpin, Own.Line("Size"));
			brushSizeSpinHost = new ToolStripControlHost(brushSizeSpin);
			brushSizeSpinHost.Alignment = ToolStripItemAlignment.Right;
			Items.Add(brushSizeSpinHost);
		}

		/// <summary>
		/// Shows only its image. Because ShowItemToolTips is on, the text still appears as the
		/// tooltip.
		/// </summary>
		class ToolButton : ToolStripButton {

			public Handler Clicked;

			public ToolButton(string text, string icon) {
				DisplayStyle = ToolStripItemDisplayStyle.Image;
				Text = Own.Line(text);
				Image = Own.Image(icon);
				Click += ClickEvent;
			}

			void ClickEvent(object o, EventArgs e) {
				if (Clicked != null) {
					Clicked();
				}
			}
		}

		class SymButton : ToolButton {

			Symmetries to;
			public SymmetryHandler SymClick;

			public SymButton(Symmetries to, string title, string icon) : base(title, icon) {
				this.to = to;
				// Chains onto the base button's click relay, so a click runs ClickEvent, then
				// Clicked, then SymClick with this button's mode.
				Clicked += ClickEvent;
			}

			void ClickEvent() {
				SymClick(to);
			}
		}
	}
}
