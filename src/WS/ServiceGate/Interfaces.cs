using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;

namespace Velmetia.Common.Core
{
	/// <summary>Type of an access token, written before the token in the Authorization header.</summary>
	public enum AccessTokenType
	{
		Bearer
	}
}

namespace Velmetia.WS.ServiceGate
{
	/// <summary>An entity that writes itself to XML and reads itself back.</summary>
	public interface IXmlEntity
	{
		string GetClassElementName();
		void Write(XmlWriter writer);
		void Read(XmlReader reader);
	}

	/// <summary>A record entity (relation, slave rows, categories, ...) of a record.</summary>
	public interface IRecordEntity
	{
		RecordEntityType EntityType { get; }
		int OrdinalIndex { get; set; }
	}

	/// <summary>A request that carries a list of record periods.</summary>
	public interface IRecordPeriodListAccessor
	{
		RecordPeriodsList RecordPeriodsList { get; }
	}

	/// <summary>Processes requests synchronously.</summary>
	public interface IRequestProcessable
	{
		string ProcessXml(string request);
		ServiceGateResponse ProcessRequest(ServiceGateRequest request);
	}

	/// <summary>Processes requests asynchronously.</summary>
	public interface IRequestProcessableAsync
	{
		Task<string> ProcessXmlAsync(string request, CancellationToken cancellationToken = default);
		Task<ServiceGateResponse> ProcessRequestAsync(ServiceGateRequest request, CancellationToken cancellationToken = default);
	}

	/// <summary>Handles the ProcessRequestCompleted event.</summary>
	public delegate void ProcessRequestCompletedEventHandler(object sender, ProcessRequestCompletedEventArgs e);

	/// <summary>A timer, see <see cref="ServiceGateTimer"/>.</summary>
	public interface IServiceGateTimer
	{
		void Start();
		void Stop();
		bool AutoReset { get; set; }
		double Interval { get; set; }
		void SetElapsedEvent(ElapsedEventHandler elapsedEventHandler);
	}
}

namespace Velmetia.Xml.Datastore
{
	// The datastore classes (DatastoreList, DatastoreReader, DatastoreWriter) stand in Velmetia.WS.ServiceGate.
}
