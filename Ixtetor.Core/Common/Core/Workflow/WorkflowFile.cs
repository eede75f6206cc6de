/*
 * Reads and writes a workflow, with its file metadata, as one UTF-8 JSON document. Type names are
 * stored wherever an object's type differs from its declared type, so objects held through a base
 * type or interface come back as their concrete types. Load and Save set AbsoluteFileName and
 * HasBeenSaved after the JSON is handled, so a file object made in code reports unsaved until it
 * has been written or read once.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Ixtetor.Common.Core.Workflow
{
    public class WorkflowFile
    {
        public string FileName { get; set; }

        public string FileVersion { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset LastModified { get; set; }

        public Workflow Workflow { get; set; }

        /// <summary>
        /// Kept out of the JSON; Load and Save set it from the path each time.
        /// </summary>
        [JsonIgnore] public String AbsoluteFileName { get; set; }

        public bool HasBeenSaved { get; private set; }

        public static WorkflowFile Load(FileInfo File)
        {
            using (StreamReader reader = new StreamReader(new FileStream(File.FullName, FileMode.Open, FileAccess.Read), System.Text.Encoding.UTF8))
            {
                WorkflowFile deserialized = JsonConvert.DeserializeObject<WorkflowFile>(reader.ReadToEnd(), new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                });

                deserialized.AbsoluteFileName = File.FullName;
                deserialized.HasBeenSaved = true;

                return deserialized;
            }
        }

        public static void Save(WorkflowFile WorkflowFile, FileInfo File)
        {
            // FileMode.Create truncates an existing file, and FileShare.None keeps other handles
            // off it while it is written.
            using (StreamWriter writer = new StreamWriter(new FileStream(File.FullName, FileMode.Create, FileAccess.Write, FileShare.None), System.Text.Encoding.UTF8))
            {
                string serialized = JsonConvert.SerializeObject(WorkflowFile, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                });

                writer.Write(serialized);

                WorkflowFile.AbsoluteFileName = File.FullName;
                WorkflowFile.HasBeenSaved = true;
            }
        }
    }
}
