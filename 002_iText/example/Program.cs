using System;
using System.IO;
using iText;
using iText.Knowledge;

namespace iTextExample {
    /// <summary>
    /// Trains a Categoriser on a folder whose sub-folders are categories of text files,
    /// saves the model to a file, loads it again and prints the category of each file given.
    /// </summary>
    public class Program {
        public static int Main(string[] args) {
            if(args.Length < 3) {
                Console.Error.WriteLine("Usage: mono iTextExample.exe TRAININGFOLDER MODELFILE FILE...");
                return 1;
            }
            Categories categories = new Categories();
            foreach(string dir in Directory.GetDirectories(args[0])) {
                categories.Add(new FolderCategory(dir));
            }
            Categoriser categoriser = new Categoriser(new CategoriserArgs());
            categoriser.train(categories);
            categoriser.SaveState(args[1]);

            Categoriser loaded = Categoriser.LoadState(args[1]);
            for(int i = 2; i < args.Length; i++) {
                Console.WriteLine(args[i] + ": " + loaded.classify(new TextDocument(args[i])).Name);
            }
            return 0;
        }
    }

    /// <summary>
    /// A text file; its ID is its path.
    /// </summary>
    [Serializable]
    public class TextDocument : Document {
        public TextDocument(string path) : base(path) {
        }

        public override string getContent() {
            return File.ReadAllText(ID);
        }
    }

    /// <summary>
    /// A folder of text files; its ID is the folder's full path, its name the folder's name.
    /// </summary>
    [Serializable]
    public class FolderCategory : Category {
        public FolderCategory(string dir) : base(Path.GetFileName(dir), Path.GetFullPath(dir)) {
        }

        public override bool Valid {
            get {return Directory.Exists(ID);}
        }

        public override void Load() {
            Documents.Clear();
            foreach(string file in Directory.GetFiles(ID)) {
                Documents.Add(new TextDocument(file));
            }
            NeedsLoad = false;
        }
    }
}
