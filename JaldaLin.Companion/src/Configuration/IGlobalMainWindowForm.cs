namespace JaldaLin.Companion.Configuration
{
   /// <summary>
   /// The program's main window (the main app's tray window, the launcher's progress window); client
   /// browser forms take it as their owner.
   /// </summary>
   public interface IGlobalMainWindowForm
   {
   }
}
