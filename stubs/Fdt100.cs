// Stand-in for the FDT 1.2 interface library, which cannot be had here: the interfaces this layer implements or calls.
using System;
using System.Collections.Generic;

namespace Jigfdt.Fdt100
{
	public interface IDtm
	{
		bool Environment(string name, IFdtContainer value);

		bool InitNew(string bstrDataStream);

		bool Config(string bstrDataStream);

		bool SetCommunication(IFdtCommunication communication);

		bool PrepareToRelease();

		bool PrepareToReleaseCommunication();

		bool ReleaseCommunication();

		bool PrepareToDelete();

		bool SetLanguage(int langId);

		string GetFunctions(string type);

		bool InvokeFunctionRequest(string xml, string documentInfo);

		bool PrivateDialogEnabled(bool completeGui);
	}

	public interface IDtmInformation
	{
	}

	/// <summary>The FDT 1.2 parameter access: imports a parameter document.</summary>
	public interface IDtmParameter
	{
		bool SetParameters(string parameterPath, string xml);
	}

	public interface IDtmSingleInstanceDataAccess
	{
		string GetItemList();

		string Read(string itemName);

		string Write(string doc);
	}

	public interface IDtmChannel
	{
		IFdtChannelCollection GetChannels();
	}

	/// <summary>An FDT 1.2 channel, described by its parameters' XML.</summary>
	public interface IFdtChannel
	{
		string GetChannelParameters();
	}

	public interface IFdtChannelCollection : IReadOnlyList<IFdtChannel>
	{
	}

	public interface IFdtContainer
	{
	}

	public interface IFdtCommunication
	{
	}

	/// <summary>The FDT 1.2 communication events of a DTM: the responses' XML arrives here.</summary>
	public interface IFdtCommunicationEvents
	{
		void OnConnectResponse(Guid invokeId, string response);

		void OnTransactionResponse(Guid invokeId, string response);
	}
}
