// The library's example: drives the ServiceGate connector against an application server (or its
// stand-in, stubs/ServiceGateServer).
// Usage: dotnet run --project examples/ServiceGateExample -- <server URL> <DB profile> <login> <password>
using System;
using System.Threading.Tasks;
using Velmetia.Clients.ServiceGate;
using Velmetia.WS.ServiceGate;

namespace ServiceGateExample
{
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			// Any argument count other than four prints the usage line and exits with code 1.
			if (args.Length != 4)
			{
				Console.Error.WriteLine("Usage: ServiceGateExample <server URL> <DB profile> <login> <password>");
				return 1;
			}

			var connector = ServiceGateConnector.Create(args[0], new ServiceGateConnectorSettings());
			// The version, DB profile and language queries are all made before logging on.
			Console.WriteLine("Server version: " + await connector.GetServerVersionAsync());
			Console.WriteLine("DB profiles: " + string.Join(", ", (await connector.GetDbProfilesAsync()).GetNames()));
			Console.WriteLine("Languages: " + string.Join(", ", (await connector.GetLanguagesAsync()).GetCodes()));

			try
			{
				// Only a ConnectorException is caught: its message is printed and the run exits
				// with 1. Any other exception propagates out of Main.
				await connector.LogOnAsync(new LogOnInfo(args[1], args[2], args[3]));
			}
			catch (ConnectorException ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
			Console.WriteLine("Logged on, session " + connector.SessionId);

			// Both records are in class 100, with numbers 1 and 2. The retrieve request names the
			// same class and numbers using fresh records without attributes.
			var first = new DataRecord(100, 1);
			first.MasterRow.SetAttribute("Name", "First");
			var second = new DataRecord(100, 2);
			second.MasterRow.SetAttribute("Name", "Second");
			var insertUpdate = new InsertUpdateRequest(new DataRecordList(new[] { first, second }));
			var retrieve = new RetrieveRequest(new DataRecordList(new[] { new DataRecord(100, 1), new DataRecord(100, 2) }));
			// The insert/update request is processed before the retrieve request.
			foreach (ServiceGateRequest request in new ServiceGateRequest[] { insertUpdate, retrieve })
			{
				// Each response is cast to RecordResposeBase to read its state and record count.
				var response = (RecordResposeBase)connector.ProcessRequest(request);
				Console.WriteLine("{0}: {1}, {2} records", response.GetType().Name, response.State, response.Records.Count);
			}

			// The program logs off before returning exit code 0.
			await connector.LogOffAsync();
			Console.WriteLine("Logged off");
			return 0;
		}
	}
}
