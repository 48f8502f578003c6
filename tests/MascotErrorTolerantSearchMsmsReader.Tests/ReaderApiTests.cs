using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using Xunit;

namespace MascotErrorTolerantSearchMsmsReader.Tests
{
    public class ReaderApiTests
    {
        [Fact]
        public void ExportsTheImportMethodToTheHost()
        {
            string contract = typeof(ReaderApi).GetMethod("ImportFromXml")
                .GetCustomAttribute<ExportAttribute>().ContractName;
            using (var catalog = new AssemblyCatalog(typeof(ReaderApi).Assembly))
            using (var container = new CompositionContainer(catalog))
            {
                var export = Assert.Single(container.GetExports<
                    Func<IEnumerable<IDictionary<string, object>>>, IDictionary<string, object>>(contract));
                Assert.Equal("MascotErrorTolerant", export.Metadata["Identifier"]);
                Assert.Equal("Mascot", export.Metadata["Title"]);
            }
        }
    }
}
