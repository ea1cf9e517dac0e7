using System;

namespace Host
{
    public static class Program
    {
        // Starts the game scene, or the map editor with the argument "mapeditor", and reads commands until quit.
        public static int Main(string[] args)
        {
            Session session = new Session(args.Length > 0 && args[0] == "mapeditor" ? Session.MapEditorScene : Session.GameScene);
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                string output = session.Execute(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            if (!session.Quit)
            {
                session.Execute("quit");
            }
            return 0;
        }
    }
}
