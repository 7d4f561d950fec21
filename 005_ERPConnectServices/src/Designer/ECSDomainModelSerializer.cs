/*
 * Exports through MEF an IDomainModelSerializer for ECSDomainModel, tied to its XML namespace; all
 * serialization behavior comes from the base class.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
	[Export(typeof(IDomainModelSerializer))]
	[DomainModelSerializer(typeof(ECSDomainModel), "http://schemas.microsoft.com/dsltools/ECS", "ecs")]
	public class ECSDomainModelSerializer : ECSDomainModelSerializerBase
	{
	}
}
