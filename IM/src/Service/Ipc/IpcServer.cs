/*
 * Publishes the helper program's controller over .NET Remoting IPC at
 * ipc://{ClientProcessName}/{IM_RESOURCE_NAME}; the channel also carries the calls back to the
 * host's callback object. Stop withdraws the controller and closes the channel.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using QUAREVIA.IM.Service.ControllerContract;

namespace QUAREVIA.IM.Service.Ipc {
    public class IpcServer {
        private IpcChannel _channel;
        private MarshalByRefObject _controller;

        public void Start(MarshalByRefObject controller) {
            IDictionary properties = new Hashtable();
            properties["portName"] = Constants.ClientProcessName;
            properties["name"] = Constants.ClientProcessName;
            BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
            serverSink.TypeFilterLevel = TypeFilterLevel.Full;
            _channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink);
            ChannelServices.RegisterChannel(_channel, false);
            _controller = controller;
            RemotingServices.Marshal(controller, Constants.IM_RESOURCE_NAME);
        }

        public void Stop() {
            if (_channel == null)
                return;
            RemotingServices.Disconnect(_controller);
            ChannelServices.UnregisterChannel(_channel);
            _channel = null;
        }
    }
}
