/*
 * Holds up to Depth bitmap snapshots, newest at index 0, with caret marking the one shown. Undo
 * moves caret toward older slots and Redo back toward 0; both return clones, so callers can draw
 * without altering stored copies. Remembering at caret 0 shifts every slot down one and disposes
 * the oldest once full. After undoing, remembering disposes the slots before caret and moves the
 * rest to start at slot 1. For example, with count 5 and caret 2, slots 0 and 1 are disposed and
 * 2..4 move to 1..3. Count becomes 5 - (2 - 1) = 4, and the new shot goes into slot 0.
 */
using System.Drawing;

namespace BELVOVEX.Symmetric {

  class History {
    public  readonly int Depth;
    
    private readonly int last;
    
    private Bitmap[] stack;
    
    private int caret, count;
    
    public int Caret {
      get { return caret; }
    }
    
    public int Count {
      get { return count; }
    }
    
    public History(int depth) {
      caret = 0;
      count = 0;
      
      Depth = depth;
      last  = Depth - 1;
      
      stack = new Bitmap[Depth];
    }
    
    public bool CanUndo {
      // The oldest kept snapshot is at count - 1, so undo needs caret below it; with only the
      // first snapshot, count 1, there is none.
      get { return caret < count - 1; }
    }
    
    public bool CanRedo {
      get { return caret > 0; }
    }
    
    public void Remember(Bitmap shot) {
      if ( caret == 0 ) {
        // Goodbye
        
        if ( stack[last] != null ) {
          stack[last].Dispose();
        }
        
        for ( int i = last; i > 0; i-- ) {
          stack[i] = stack[i - 1];
        }
        
        if ( count < Depth )
          count++;
      }
      else {
        Bitmap[] kept = new Bitmap[Depth];
        
        for ( int i = 0; i < caret; i++ ) {
          stack[i].Dispose();
        }
        
        int index = 1;

        for ( int i = caret; i < count ; i++ ) {
          kept[index] = stack[i];
          index++;
        }
        
        count -= caret - 1;
        stack  = kept;
        
        caret  = 0;
      }
      
      // Welcome
      stack[0] = (Bitmap)shot.Clone();
    }
    
    public Bitmap Seek(int index) {
      caret = index;
      return (Bitmap)stack[caret].Clone();
    }
    
    public Bitmap Undo() {
      return Seek(caret + 1);
    }
    
    public Bitmap Redo() {
      return Seek(caret - 1);
    }
  }
}
