/*
 * Client side of a training for a student device. While listening, it reads multicast broadcasts,
 * keeps a list of announced sessions with the last time each was heard, and drops those that go
 * silent. StartTraining joins one session over TCP and sends the student's name. Received DTOs are
 * turned back into UI-thread events, and every sign of life from the session refreshes _heartbeat.
 * A monitor stops the training once the connection has been down and silent for
 * ActiveSessionLifetime. The UDP broadcaster is shared by listening and training: it runs while
 * either _listening or _activeSession is set, and app sleep and resume pause and restore the
 * broadcaster and the connection.
 */
using GasDetectionTraining.Business.Communication;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Platform;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GasDetectionTraining.Business
{
    public class StudentModule
    {
        private readonly IUdpBroadcaster _broadcast;

        private readonly ObservableCollection<TrainingSession> _trainingSessions;
        /// <summary>
        /// Last announcement time per listed session; entries are added together with list entries,
        /// so the pruning loop can index it directly.
        /// </summary>
        private readonly IDictionary<TrainingSession, DateTime> _trainingSessionsHeartbeat;
        private readonly ReadOnlyObservableCollection<TrainingSession> _readOnlyTrainingSessions;
        private readonly IDictionary<Gas, SensorAlarm> _alarms = new Dictionary<Gas, SensorAlarm>();

        private readonly ITcpConnection _connection;
        private readonly DtoSerializer _serializer;

        private string _name;
        /// <summary>
        /// True while the app sleeps; it keeps MonitorConnection from timing out a training in the
        /// background.
        /// </summary>
        private bool _background;
        private CancellationTokenSource _listening;
        private TrainingSession _activeSession;
        private CancellationTokenSource _trainingMonitor;
        private ConnectionState _connectionState;
        /// <summary>
        /// Last sign of life from the active session: a matching broadcast, a connect, a close or
        /// any DTO.
        /// </summary>
        private DateTime _heartbeat = DateTime.UtcNow;

        public ReadOnlyObservableCollection<TrainingSession> AvailableTrainingSessions { get { return _readOnlyTrainingSessions; } }

        public event Action<GasMonitorAlarm> MonitorAlarmChanged = a => { };
        public event Action<Gas, decimal, SensorAlarm> GasValueChanged = (a, b, c) => { };
        public event Action TrainingStopped = () => { };

        public StudentModule(IUdpBroadcaster broadcasterAdapter, ITcpConnection connectionAdapter)
        {
            _broadcast = broadcasterAdapter;
            _broadcast.ReceivedData += ReceivedBroadcastData;

            _serializer = new DtoSerializer();
            // Deserialized DTOs are handled on the main thread, so the public events are raised
            // there too.
            _serializer.DeserializedObject += dto => Device.BeginInvokeOnMainThread(() => ReceivedDto(dto));

            _connection = connectionAdapter;
            _connection.ReceivedData += _serializer.Feed;
            _connection.Connected += Connected;
            _connection.ConnectionClosed += ConnectionClosed;
            _connection.ConnectionFailed += ConnectionFailed;


            _trainingSessions = new ObservableCollection<TrainingSession>();
            _readOnlyTrainingSessions = new ReadOnlyObservableCollection<TrainingSession>(_trainingSessions);
            _trainingSessionsHeartbeat = new Dictionary<TrainingSession, DateTime>();

            MessagingCenter.Subscribe<App>(this, "resuming", AppResume);
            MessagingCenter.Subscribe<App>(this, "sleeping", AppSleep);
        }

        public void UseName(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Calling it again while already listening does nothing.
        /// </summary>
        public void StartListeningForTrainings()
        {
            if (_listening != null)
                return;

            StartBroadcaster();

            _listening = new CancellationTokenSource();

            MonitorTrainingSessions(_listening.Token);
        }

        public void StopListeningForTrainings()
        {
            if (_listening == null)
                return;

            _listening.Cancel();
            _listening = null;

            _trainingSessions.Clear();

            // Stops the broadcaster only if no training still needs it.
            StopBroadcaster();
        }

        public void StartTraining(TrainingSession session)
        {
            if (_activeSession != null)
                throw new InvalidOperationException("training already in progress");

            // Set before Connect, which reads the session's Host.
            _activeSession = session;

            _trainingMonitor = new CancellationTokenSource();

            // Broadcasts are still needed during training, since they act as heartbeats and drive
            // reconnects.
            StartBroadcaster();
            Connect();
            MonitorConnection(_trainingMonitor.Token);
        }

        public void StopTraining()
        {
            if (_activeSession == null)
                throw new InvalidOperationException("no training in progress");

            _trainingMonitor.Cancel();
            _trainingMonitor = null;

            _connection.Stop();

            _alarms.Clear();
            // Cleared before StopBroadcaster, which checks _activeSession, and before
            // TrainingStopped is raised.
            _activeSession = null;

            StopBroadcaster();

            TrainingStopped();
        }

        private void AppSleep(App app)
        {
            _background = true;

            if (_listening != null || _activeSession != null)
                _broadcast.Stop();

            if (_activeSession != null)
            {
                _connection.Stop();
                // Marked Disconnected so the first matching broadcast after resume reconnects.
                _connectionState = ConnectionState.Disconnected;
            }
        }

        private void AppResume(App app)
        {
            if (_listening != null || _activeSession != null)
                _broadcast.Start(NetworkConfiguration.MulticastIp, NetworkConfiguration.MulticastPort);

            // A training that went silent for the full lifetime while the app slept is ended at
            // once on resume.
            if (_activeSession != null && (DateTime.UtcNow - _heartbeat) >= NetworkConfiguration.ActiveSessionLifetime)
                StopTraining();

            // Cleared last, so MonitorConnection only resumes timing out after the resume checks
            // above.
            _background = false;
        }

        private void StartBroadcaster()
        {
            if (!_broadcast.IsStarted)
                _broadcast.Start(NetworkConfiguration.MulticastIp, NetworkConfiguration.MulticastPort);
        }

        private void StopBroadcaster()
        {
            if (_listening == null && _activeSession == null && _broadcast.IsStarted)
                _broadcast.Stop();
        }

        private void ReceivedBroadcastData(string host, byte[] data)
        {
            // One datagram may carry several DTOs; types not handled here are ignored.
            foreach (var dto in DtoSerializer.Deserialize(data))
            {
                if (dto is TrainingRunningDTO)
                    HandleTrainingRunning(host, dto as TrainingRunningDTO);
                else if (dto is AnnounceTrainingDTO)
                    HandleAnnounceTraining(host, dto as AnnounceTrainingDTO);
                else if (dto is UnannounceTrainingDTO)
                    HandleUnannounceTraining(host, dto as UnannounceTrainingDTO);
            }
        }

        private void HandleTrainingRunning(string host, TrainingRunningDTO dto)
        {
            if (_activeSession != null)
                CheckTrainingSessionState(host, dto.Id);
        }

        /// <summary>
        /// A session is matched by Id only, so a new entry keeps the host it was first seen from.
        /// </summary>
        private void HandleAnnounceTraining(string host, AnnounceTrainingDTO dto)
        {
            if (_listening != null)
            {
                var session = _trainingSessions.FirstOrDefault(s => s.Id == dto.Id);

                if (session == null)
                {
                    session = dto.CreateSession(host);
                    _trainingSessions.Add(session);
                }

                _trainingSessionsHeartbeat[session] = DateTime.UtcNow;
            }

            if (_activeSession != null)
                CheckTrainingSessionState(host, dto.Id);
        }

        private void HandleUnannounceTraining(string host, UnannounceTrainingDTO dto)
        {
            if (_listening != null)
            {
                var session = _trainingSessions.FirstOrDefault(s => s.Id == dto.Id);

                if (session != null)
                {
                    _trainingSessions.Remove(session);
                    _trainingSessionsHeartbeat.Remove(session);
                }

            }

            if (_activeSession != null)
                CheckTrainingSessionState(host, dto.Id);
        }

        /// <summary>
        /// Same Id and same host counts as a heartbeat, and reconnects if disconnected. Exactly one
        /// matching means the host moved or now runs another session, so the training stops.
        /// Neither matching is another trainer's traffic and is ignored.
        /// </summary>
        private void CheckTrainingSessionState(string host, Guid id)
        {
            if (_activeSession.Id.Equals(id) && _activeSession.Host.Equals(host))
            {
                _heartbeat = DateTime.UtcNow;

                if (_connectionState == ConnectionState.Disconnected)
                    Connect();
            }
            else if (_activeSession.Id.Equals(id) && !_activeSession.Host.Equals(host) ||
                     !_activeSession.Id.Equals(id) && _activeSession.Host.Equals(host))
                StopTraining();
        }

        /// <summary>
        /// Polls once a second until cancelled. Example: a session last announced at time t is
        /// removed at the first check after t + 5 s.
        /// </summary>
        private async void MonitorTrainingSessions(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var now = DateTime.UtcNow;
                // ToList takes a snapshot, because removing from the collection while enumerating
                // the Where would throw.
                foreach (var session in _trainingSessions.Where(session => now - _trainingSessionsHeartbeat[session] > NetworkConfiguration.SessionLifetime).ToList())
                    _trainingSessions.Remove(session);

                await Task.Delay(1000);
            }
        }

        private void Connect()
        {
            // Set to Connecting so further matching broadcasts don't start a second connect while
            // this one is pending.
            _connectionState = ConnectionState.Connecting;
            _connection.ConnectAsync(_activeSession.Host, 31337);
        }

        private void Connected()
        {
            _connectionState = ConnectionState.Connected;
            _heartbeat = DateTime.UtcNow;
            // _name comes from UseName and is sent as it stands, including null if UseName was
            // never called.
            Send(new IntroduceStudentDTO { Name = _name });
        }

        private void ReceivedDto(ICommunicationDTO dto)
        {
            // Any received DTO proves the session is alive.
            _heartbeat = DateTime.UtcNow;

            if (dto is ChangeMonitorAlarmValueDTO)
                HandleMonitorAlarm(dto as ChangeMonitorAlarmValueDTO);
            else if (dto is ChangeGasValueDTO)
                HandleGasValue(dto as ChangeGasValueDTO);
            else if (dto is CloseTrainingDTO)
                HandleCloseTraining(dto as CloseTrainingDTO);
        }

        private void HandleGasValue(ChangeGasValueDTO dto)
        {
            GasValueChanged(dto.Gas, dto.Value, dto.SensorAlarm);
        }

        private void HandleMonitorAlarm(ChangeMonitorAlarmValueDTO dto)
        {
            MonitorAlarmChanged(dto.Value);
        }

        private void HandleCloseTraining(CloseTrainingDTO dto)
        {
            // The message may be handled after the training has already been stopped.
            if (_activeSession != null)
                StopTraining();
        }

        private void ConnectionClosed()
        {
            _connectionState = ConnectionState.Disconnected;
            // The timeout counts from the close; ConnectionFailed does not refresh _heartbeat, so
            // failed reconnects don't extend it.
            _heartbeat = DateTime.UtcNow;
        }

        private void ConnectionFailed()
        {
            _connectionState = ConnectionState.Disconnected;
        }

        /// <summary>
        /// Example: connection closed at t with no matching broadcasts afterwards; the training
        /// stops at the first check at or after t + 5 min.
        /// </summary>
        private async void MonitorConnection(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (!_background && _connectionState == ConnectionState.Disconnected && (DateTime.UtcNow - _heartbeat) >= NetworkConfiguration.ActiveSessionLifetime)
                {
                    StopTraining();
                    // StopTraining cancels and nulls this loop's token source, so the loop returns
                    // rather than waiting another tick.
                    return;
                }

                await Task.Delay(1000);
            }
        }

        private void Send(ICommunicationDTO dto)
        {
            // Not awaited, so send errors are not seen here.
            _connection.SendAsync(DtoSerializer.Serialize(dto));
        }

        private enum ConnectionState
        {
            Disconnected,
            Connecting,
            Connected
        }
    }
}
