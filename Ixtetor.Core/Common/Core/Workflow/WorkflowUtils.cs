/*
 * Loads and saves a bare Workflow through the same WorkflowFile JSON envelope and type-name
 * setting that WorkflowFile uses, so both write the same layout.
 */
using Newtonsoft.Json;
using System.IO;

namespace Ixtetor.Common.Core.Workflow
{
    public static class WorkflowUtils
    {
        // Activities are kept with their types, as WorkflowFile keeps them.
        private static readonly JsonSerializerSettings TypedSettings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
        };

        public static Workflow LoadWorkflow(string Filename)
        {
            // The empty Workflow is replaced by the deserialized one; an envelope without a
            // Workflow property yields null.
            var workflow = new Workflow();

            using (var reader = new StreamReader(new FileStream(Filename, FileMode.Open)))
            {
                workflow = JsonConvert.DeserializeObject<WorkflowFile>(reader.ReadToEnd(), TypedSettings).Workflow;
            }

            return workflow;
        }

        public static void SaveWorkflow(string FileName, Workflow Workflow)
        {
            var file = new WorkflowFile
            {
                FileName = FileName,
                Workflow = Workflow
            };

            // FileMode.Create overwrites any existing file; Created, LastModified and FileVersion
            // are written with their default values.
            using (var writer = new StreamWriter(new FileStream(FileName, FileMode.Create)))
            {
                string json = JsonConvert.SerializeObject(file, TypedSettings);
                writer.Write(json);
            }
        }
    }
}
