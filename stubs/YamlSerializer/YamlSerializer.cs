// Stand-in for the old YamlDotNet.RepresentationModel.Serialization.YamlSerializer, which no
// served YamlDotNet still has: it writes an object's public properties as YAML through the
// current YamlDotNet serializer.
using System;
using System.IO;
using YamlDotNet.Serialization;

namespace YamlDotNet.RepresentationModel.Serialization
{
    [Flags]
    public enum YamlSerializerModes
    {
        DisableAliases = 1
    }

    public class YamlSerializer
    {
        private readonly ISerializer serializer;

        public YamlSerializer(YamlSerializerModes mode)
        {
            SerializerBuilder builder = new SerializerBuilder().IgnoreFields();
            if ((mode & YamlSerializerModes.DisableAliases) != 0)
                builder = builder.DisableAliases();
            serializer = builder.Build();
        }

        public void Serialize(TextWriter output, object o)
        {
            serializer.Serialize(output, o);
        }
    }
}
