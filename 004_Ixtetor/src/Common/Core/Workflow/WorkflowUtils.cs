using Newtonsoft.Json;
using System.IO;

namespace Ixtetor.Common.Core.Workflow
{
    public static class WorkflowUtils
    {
        public static Workflow LoadWorkflow(string Filename)
        {
            var workflow = new Workflow();

            using (var reader = new StreamReader(new FileStream(Filename, FileMode.Open)))
            {
                JsonConvert.DeserializeObject<WorkflowFile>(reader.ReadToEnd());
            }

            return workflow;
        }

        public static void SaveWorkflow(string FileName, Workflow Workflow)
        {
            var file = new WorkflowFile
            {
                FileName = FileName
            };

            using (var writer = new StreamWriter(new FileStream(FileName, FileMode.Create)))
            {
                string json = JsonConvert.SerializeObject(file);
                writer.Write(json);
            }
        }
    }
}
