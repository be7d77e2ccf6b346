/*
 * Runs the trainer side of a gas detection training session. StartTraining opens a TCP listener
 * and a UDP broadcaster, then loops sending either a heartbeat or an announcement until
 * StopTraining cancels it; every other public call except UseName expects a running training, and
 * most throw without one. Connecting students are tracked per connection and, once they introduce
 * themselves, get the current gas values and monitor alarm. Gas and alarm changes go through
 * ChangeGasValueAsync and ChangeDeviceAlarmValueAsync, which raise UI events and forward non-Next
 * values to all connections. A scenario is stepped phase by phase: PlayPhase ramps gas values over
 * the phase duration under pause and cancellation tokens, JumpToPhase cancels that ramp, and
 * values set while a scenario is loaded but not playing are kept as fixed overrides.
 */
using GasDetectionTraining.Business.Communication;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using TaskExtensions = GasDetectionTraining.Extensions.TaskExtensions;
using GasDetectionTraining.Platform;
using GasDetectionTraining.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GasDetectionTraining.Business {
  public class TrainerModule {
    private readonly ITcpListener _listener;
    private readonly IUdpBroadcaster _broadcaster;
    /// <summary>
    /// Maps each open connection to its student; the value stays null until an introduction
    /// arrives. SendToStudents targets every key, so unintroduced connections receive updates too.
    /// </summary>
    private readonly IDictionary<ITcpConnection, Student> _connections = new Dictionary<ITcpConnection, Student>();
    /// <summary>
    /// Backing list for Students; holds only introduced students.
    /// </summary>
    private readonly ObservableCollection<Student> _students = new ObservableCollection<Student>();
    /// <summary>
    /// Regenerated by each StartTraining and carried in the heartbeat, announcement and unannounce
    /// messages.
    /// </summary>
    private Guid _id;
    private string _name;
    private GasMonitor _gasMonitor;
    /// <summary>
    /// Current values and monitor alarm as students see them; also computes sensor alarms via
    /// GetAlarm.
    /// </summary>
    private GasMonitorState _gasMonitorState;
    private CancellationTokenSource _trainingToken;
    private bool _isBroadCasting;
    /// <summary>
    /// Set while the app sleeps so the announcement loop keeps running but skips sending.
    /// </summary>
    private bool _backgrounded;
    private Scenario _scenario;
    /// <summary>
    /// The phase whose targets are shown as Next or that PlayPhase is ramping; null when no
    /// scenario is loaded.
    /// </summary>
    private ScenarioPhase _currentPhase;
    private CancellationTokenSource _scenarioCancellation;
    private PauseTokenSource _scenarioPause;
    /// <summary>
    /// Values set by the trainer while a phase is loaded and not playing; they replace phase
    /// targets in PlayPhase and JumpToPhase until StopScenario clears them.
    /// </summary>
    private IDictionary<Gas, decimal> _fixedGases;
    /// <summary>
    /// Alarm stored under the same condition; PlayPhase applies it when a phase ends, with None as
    /// fallback.
    /// </summary>
    private GasMonitorAlarm? _fixedAlarm;

    public ReadOnlyObservableCollection<Student> Students { get; private set; }

    public GasMonitor GasMonitor => _gasMonitor;
    public Scenario Scenario => _scenario;
    public ScenarioState ScenarioState { get; private set; }

    /// <summary>
    /// PhaseMode.Actual carries a live value and PhaseMode.Next an upcoming phase target. The empty
    /// default handlers give each event a handler from the start.
    /// </summary>
    public event Action<PhaseMode, Gas, decimal, SensorAlarm> GasValueChanged = (a, b, c, e) => { };
    public event Action<PhaseMode, GasMonitorAlarm> AlarmChanged = (a, b) => { };

    public event Action<int> PhaseChanged = (a) => { };
    public event Action<bool> PhasePlayingChanged = (a) => { };
    public event Action<IEnumerable<Gas>> ChangingGasesChanged = (a) => { };
    public event Action<float, float> ScenarioProgressed = (a, b) => { };

    public TrainerModule(ITcpListener listener, IUdpBroadcaster broadcaster) {
      this._listener = listener;
      this._listener.NewConnection += NewStudentConnected;
      this._broadcaster = broadcaster;

      this._fixedGases = new Dictionary<Gas, decimal>();
      this._fixedAlarm = null;

      this.Students = new ReadOnlyObservableCollection<Student>(_students);
      this.ScenarioState = ScenarioState.Stopped;

      MessagingCenter.Subscribe<App>(this, "resuming", AppResume);
      MessagingCenter.Subscribe<App>(this, "sleeping", AppSleep);
    }

    public void UseName(string name) {
      this._name = name;
    }

    /// <summary>
    /// Uses _gasMonitor as the running flag; the loop below lives until StopTraining cancels
    /// _trainingToken.
    /// </summary>
    public async void StartTraining(GasMonitor gasMonitor) {
      if (_gasMonitor != null) {
        throw new InvalidOperationException("training already running");
      }

      this._id = Guid.NewGuid();
      this._gasMonitor = gasMonitor;
      this._gasMonitorState = new GasMonitorState(gasMonitor);
      this._trainingToken = new CancellationTokenSource();
      this._listener.Listen(31337);
      this._broadcaster.Start(NetworkConfiguration.MulticastIp, NetworkConfiguration.MulticastPort);

      var token = this._trainingToken.Token;
      var heartbeat = DtoSerializer.Serialize(new TrainingRunningDTO {
        Id = this._id
      });
      // Serialized once, so the name must be set through UseName before this call to appear in the
      // announcement.
      var announcementBytes = DtoSerializer.Serialize(_gasMonitor.CreateAnnouncement(_name, _id));

      while (!token.IsCancellationRequested) {
        if (!_backgrounded)
          await this._broadcaster.SendAsync(_isBroadCasting ? announcementBytes : heartbeat);
        await Task.Delay(NetworkConfiguration.AnnouncementInterval);
      }
    }

    public void StartBroadcasting() {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }

      if (_isBroadCasting) {
        throw new InvalidOperationException("already broadcasting");
      }

      // Only flips the flag; the next loop pass sends the announcement instead of the heartbeat.
      this._isBroadCasting = true;
    }

    public async void StopBroadcasting() {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }

      var unannounce = DtoSerializer.Serialize(new UnannounceTrainingDTO {
        Id = this._id
      });

      // The loop falls back to the heartbeat, and the unannounce message is sent once right away.
      this._isBroadCasting = false;
      await this._broadcaster.SendAsync(unannounce);
    }

    public void StartScenario(Scenario scenario) {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }

      if (!_gasMonitor.Scenarios.Contains(scenario)) {
        throw new InvalidOperationException("scenario not supported by gas monitor");
      }

      if (_scenario != null) {
        throw new InvalidOperationException("another scenario is already running");
      }

      // The first phase is only loaded, not played; ScenarioState remains as StopScenario or the
      // constructor left it, Stopped.
      _scenario = scenario;
      _currentPhase = scenario.Phases[0];
      _scenarioCancellation = new CancellationTokenSource();
      _scenarioPause = new PauseTokenSource();

      PhaseChanged?.Invoke(1);
      ScenarioProgressed?.Invoke(0f, 0);
      PhasePlayingChanged?.Invoke(false);
      // Lists gases whose target differs from the current value; for example a target of 50 with
      // CO now at 0 lists CO.
      ChangingGasesChanged?.Invoke(_currentPhase.Values.Where(p => p.Value != _gasMonitorState.Get(p.Key).Value).Select(p => p.Key).ToList());

      foreach (var p in _currentPhase.Values) {
        GasValueChanged?.Invoke(PhaseMode.Next, p.Key, p.Value, _gasMonitorState.GetAlarm(p.Key, p.Value));
      }

      // With a phase loaded and the scenario not playing, this also stores the first phase's alarm
      // in _fixedAlarm.
      ChangeDeviceAlarmValueAsync(PhaseMode.Next, scenario.Phases[0].DeviceAlarm);
    }

    public void ToggleScenarioState() {
      if (_scenario == null) {
        throw new InvalidOperationException("no scenario started");
      }

      // Stopped starts PlayPhase with the current cancellation token; Playing and Paused toggle
      // the shared pause source.
      switch (this.ScenarioState) {
        case ScenarioState.Stopped:
          this.ScenarioState = ScenarioState.Playing;
          this.PlayPhase(_scenarioCancellation.Token);
          break;

        case ScenarioState.Playing:
          this.ScenarioState = ScenarioState.Paused;
          this._scenarioPause.IsPaused = true;
          PhasePlayingChanged?.Invoke(false);

          break;

        case ScenarioState.Paused:
          this.ScenarioState = ScenarioState.Playing;
          this._scenarioPause.IsPaused = false;
          PhasePlayingChanged?.Invoke(true);
          break;
      }
    }

    public void StopScenario() {
      if (_scenario != null) {
        // Releases any pause first so a PlayPhase waiting on it can continue to its cancellation
        // check. Does nothing when no scenario is loaded.
        this._scenarioPause.IsPaused = false;
        this._scenarioPause = null;
        this._scenarioCancellation.Cancel();
        this._scenarioCancellation = null;
        this._scenario = null;
        this._currentPhase = null;
        this._fixedGases.Clear();
        this._fixedAlarm = null;
        this.ScenarioState = ScenarioState.Stopped;
      }
    }

    public Task ChangeGasValueAsync(PhaseMode mode, Gas gas, decimal newValue, bool fix = true) {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }
      var alarm = _gasMonitorState.GetAlarm(gas, newValue);
      // True only with a phase loaded, the scenario Stopped or Paused, and fix requested;
      // PlayPhase's own updates run while Playing and are never stored.
      var fixGas = _currentPhase == null ? false : ScenarioState != ScenarioState.Playing ? fix : false;

      if (fixGas) {
        _fixedGases[gas] = newValue;
      }

      if (mode == PhaseMode.Actual) {
        _gasMonitorState.Set(gas, newValue);

        // A fixed value is also the new target for this gas, so it is shown as Next too.
        if (fixGas)
          GasValueChanged?.Invoke(PhaseMode.Next, gas, newValue, alarm);
      }

      GasValueChanged?.Invoke(mode, gas, newValue, alarm);
      // Next values stay local; other modes are sent to every connection and the returned task
      // covers those sends.
      return mode != PhaseMode.Next ?
          SendToStudents(new ChangeGasValueDTO { Gas = gas, Value = newValue, SensorAlarm = alarm }) :
          TaskExtensions.Completed;
    }

    public Task ChangeDeviceAlarmValueAsync(PhaseMode mode, GasMonitorAlarm newAlarm) {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }

      // Unlike gases there is no fix argument: any alarm change while a phase is loaded and not
      // playing is stored.
      var fixAlarm = _currentPhase == null ? false : ScenarioState != ScenarioState.Playing;
      if (fixAlarm) {
        _fixedAlarm = newAlarm;
      }

      if (mode == PhaseMode.Actual) {
        _gasMonitorState.MonitorAlarm = newAlarm;

        if (fixAlarm)
          AlarmChanged?.Invoke(PhaseMode.Next, newAlarm);
      }

      AlarmChanged?.Invoke(mode, newAlarm);
      return mode != PhaseMode.Next ?
        SendToStudents(new ChangeMonitorAlarmValueDTO() { Value = newAlarm }) :
        TaskExtensions.Completed;
    }

    public void StopTraining() {
      if (_gasMonitor == null) {
        throw new InvalidOperationException("no training is running");
      }

      // Ends the scenario and the announcement loop before closing the network parts.
      StopScenario();
      this._trainingToken.Cancel();
      this._trainingToken = null;
      this._broadcaster.Stop();
      this._listener.Stop();

      var stopMsg = DtoSerializer.Serialize(new CloseTrainingDTO());
      // Each connection is stopped after its close message send completes, whether or not it
      // succeeded. The maps are cleared right away, so if stopping raises ConnectionClosed,
      // RemoveStudent finds nothing left to remove.
      foreach (var connection in this._connections.Keys) {
        connection.SendAsync(stopMsg)
            .ContinueWith((prev) => {
              connection.Stop();
            });
      }

      this._students.Clear();
      this._connections.Clear();

      // Clearing the monitor resets the running flag so StartTraining can be called again.
      this._gasMonitor = null;
      this._gasMonitorState = null;
    }

    private void AppSleep(App app) {
      // Set even without a training so a later StartTraining loop starts silent until resume.
      this._backgrounded = true;

      if (_gasMonitor != null) {
        this._listener.Stop();

        // Students must reconnect and introduce themselves again after resume.
        foreach (var connection in this._connections.Keys) {
          connection.Stop();
        }

        this._students.Clear();
        this._connections.Clear();
        this._broadcaster.Stop();
      }
    }

    private void AppResume(App app) {
      if (_gasMonitor != null) {
        this._listener.Listen(31337);
        this._broadcaster.Start(NetworkConfiguration.MulticastIp, NetworkConfiguration.MulticastPort);
      }
      // Cleared only after the network parts restart, so the loop resumes sending on working
      // transports.
      this._backgrounded = false;
    }

    private void NewStudentConnected(ITcpConnection connection) {
      connection.ReceivedData += (data) => ReceivedStudentData(connection, data);
      connection.ConnectionClosed += () => ClosedStudentConnection(connection);
      // Registered with no student; introduction fills the value later.
      this._connections[connection] = null;
    }

    private void ReceivedStudentData(ITcpConnection connection, byte[] data) {
      // Drops data from connections already removed or cleared.
      if (!_connections.ContainsKey(connection))
        return;

      var recv = DtoSerializer.Deserialize(data);

      // One payload may hold several messages; only introductions are handled, others are ignored.
      foreach (var d in recv) {
        if (d is IntroduceStudentDTO) {
          HandleStudentData(connection, d as IntroduceStudentDTO);
        }
      }
    }

    private async void HandleStudentData(ITcpConnection connection, IntroduceStudentDTO dto) {
      // A second introduction on the same connection is ignored.
      if (_connections[connection] != null) {
        return;
      }

      var student = new Student(dto.Name);
      _connections[connection] = student;
      _students.Add(student);

      // ToArray snapshots the values so changes during the awaited sends do not affect this
      // enumeration; each value goes out as its own message, in order.
      foreach (var gas in _gasMonitorState.AllGasValues().ToArray()) {
        await SendToStudent(connection, new ChangeGasValueDTO {
          Gas = gas.Key,
          SensorAlarm = gas.Value.Alarm,
          Value = gas.Value.Value
        });
      }

      await SendToStudent(connection, new ChangeMonitorAlarmValueDTO {
        Value = _gasMonitorState.MonitorAlarm
      });
    }

    private void ClosedStudentConnection(ITcpConnection connection) {
      RemoveStudent(connection);
    }

    private Task SendToStudents(ICommunicationDTO dto) {
      var data = DtoSerializer.Serialize(dto);
      // Serialized once for all connections; Task.WhenAll completes at once when there are none
      // and faults if any send faults.
      return Task.WhenAll(_connections.Keys.Select((connection) => {
        return connection.SendAsync(data);
      }));
    }

    private Task SendToStudent(ITcpConnection connection, ICommunicationDTO dto) {
      var data = DtoSerializer.Serialize(dto);
      return connection.SendAsync(data);
    }

    private void RemoveStudent(ITcpConnection connection) {
      // Stops the connection even when it is no longer tracked.
      connection.Stop();

      if (!_connections.ContainsKey(connection))
        return;

      var student = _connections[connection];

      if (student != null)
        _students.Remove(student);

      _connections.Remove(connection);
    }

    /// <summary>
    /// Expects a started scenario. Replacing the token makes a running PlayPhase return at its next
    /// check while later plays get a fresh token.
    /// </summary>
    public void JumpToPhase(ScenarioPhase phase) {
      this._scenarioCancellation.Cancel();
      this._scenarioCancellation = new CancellationTokenSource();
      this._scenarioPause.IsPaused = false;
      this.ScenarioState = ScenarioState.Stopped;

      foreach (var p in phase.Values) {
        // Applies the chosen phase directly; fix is false so these values do not become overrides.
        // The tasks are not awaited.
        ChangeGasValueAsync(PhaseMode.Actual, p.Key, p.Value, false);
      }

      var index = _scenario.Phases.IndexOf(phase);
      // The phase after the chosen one becomes pending, wrapping to the first: with three phases,
      // jumping to index 2 gives 2+1=3, not below 3, so index 0.
      this._currentPhase = _scenario.Phases[_scenario.Phases.Count > index + 1 ? index + 1 : 0];

      PhaseChanged?.Invoke(_scenario.Phases.IndexOf(_currentPhase) + 1);
      var next = _currentPhase.Values.ToDictionary(p => p.Key, p => _fixedGases.ContainsKey(p.Key) ? _fixedGases[p.Key] : p.Value);
      ChangingGasesChanged?.Invoke(next.Where(p => p.Value != _gasMonitorState.Get(p.Key).Value).Select(p => p.Key).ToList());
      // For example index 1 of 3 phases gives 0.333.
      var progress = (float)_scenario.Phases.IndexOf(_currentPhase) / (float)_scenario.Phases.Count;
      ScenarioProgressed?.Invoke(progress >= 1 ? 0 : progress, 0);

      foreach (var p in next) {
        ChangeGasValueAsync(PhaseMode.Next, p.Key, p.Value, false);
      }
    }

    private async void PlayPhase(CancellationToken cancellationToken) {
      PhasePlayingChanged?.Invoke(true);
      var duration = _currentPhase.Duration.TotalSeconds;
      var paused = TimeSpan.Zero;
      var start = DateTime.UtcNow;
      // Milliseconds per hundredth of the phase, at least 250: a 60 s phase gives 600 ms, a 10 s
      // phase gives 100, raised to 250.
      var onePercent = Math.Max((int)(duration * 10), 250);
      var oneSecond = TimeSpan.FromSeconds(1);

      var values = _currentPhase.Values.ToDictionary(p => p.Key, p => _gasMonitorState.Get(p.Key).Value);
      var next = _currentPhase.Values.ToDictionary(p => p.Key, p => _fixedGases.ContainsKey(p.Key) ? _fixedGases[p.Key] : p.Value);
      var deltas = next.Where(p => p.Value != values[p.Key]).ToDictionary(p => p.Key, p => p.Value - values[p.Key]);
      var domains = deltas.ToDictionary(p => p.Key, p => {
        // First throws if no sensor reports the gas.
        var sensor = _gasMonitor.Sensors.First(s => s.Gases.Any(g => g.Gas == p.Key));
        var sGas = sensor.Gases.First(g => g.Gas == p.Key);
        return _gasMonitor.Type.ValueDomain(sensor.Type, sGas.Gas, sGas.Unit);
      });

      // Captured once so StopScenario setting _scenarioPause to null does not affect this loop.
      var pauseToken = _scenarioPause.Token;

      while (true) {
        // Paused time is excluded: 40 s since start with 10 s paused over a 60 s phase gives 0.5.
        var progress = ((DateTime.UtcNow - start).TotalSeconds - paused.TotalSeconds) / duration;

        foreach (var p in deltas) {
          var gas = p.Key;
          var pdelta = p.Value;
          var pnext = next[gas];

          // Below 0.99 the value is interpolated and fitted to the gas's domain, e.g. 0 to 100 at
          // 0.5 gives 50; from 0.99 the exact target is used.
          if (progress < 0.99) {
            pnext = (decimal)((double)values[gas] + (double)pdelta * progress);
            pnext = domains[gas].Fit(pnext);
          }

          // values keeps the starting values, so every gas that has moved from its start is sent
          // again on each pass.
          if (pnext != values[gas]) {
            await ChangeGasValueAsync(PhaseMode.Actual, gas, pnext);
            // A stop or jump while the value was sent ends this ramp.
            if (cancellationToken.IsCancellationRequested) {
              return;
            }
          }
        }

        var begin = DateTime.UtcNow;

        // Ends once pause-adjusted elapsed time reaches the duration, after the final values above
        // were sent.
        if ((begin - start - paused) < _currentPhase.Duration) {
          while (true) {
            var startPause = DateTime.UtcNow;
            await pauseToken.WaitWhilePausedAsync();
            var end = DateTime.UtcNow;
            paused += (end - startPause);

            // Checked after each pause wait as well, so a jump or stop ends this loop on its next
            // tick without touching gas values.
            if (cancellationToken.IsCancellationRequested) {
              return;
            }

            var phaseTimeElapsed = (end - start - paused);
            var currentProgress = (float)(phaseTimeElapsed.TotalSeconds / duration);
            // Phase index 1 of 4 at 0.5 gives (1+0.5)/4 = 0.375; values reaching 1 are reported as
            // 0.
            var overallProgress = (_scenario.Phases.IndexOf(_currentPhase) + currentProgress) / _scenario.Phases.Count;
            ScenarioProgressed?.Invoke(overallProgress >= 1 ? 0 : overallProgress, currentProgress >= 1 ? 0 : currentProgress);

            // Progress is reported every onePercent while gas values are recomputed after about a
            // second: with 600 ms steps, 0.6 s loops again and 1.2 s breaks.
            if (phaseTimeElapsed < _currentPhase.Duration && (end - begin) < oneSecond) {
              await Task.Delay(onePercent);
            } else {
              break;
            }
          }
        } else {
          break;
        }
      }

      // Applies the stored alarm, or None, when the phase ends.
      await ChangeDeviceAlarmValueAsync(PhaseMode.Actual, _fixedAlarm ?? GasMonitorAlarm.None);
      if (cancellationToken.IsCancellationRequested) {
        return;
      }

      // From here the scenario is Stopped with a phase loaded, so the two alarm calls below each
      // store their alarm in _fixedAlarm; the Next call runs last and leaves the upcoming phase's
      // alarm there.
      this.ScenarioState = ScenarioState.Stopped;
      var index = _scenario.Phases.IndexOf(_currentPhase);
      this._currentPhase = _scenario.Phases[_scenario.Phases.Count > index + 1 ? index + 1 : 0];
      next = _currentPhase.Values.ToDictionary(p => p.Key, p => _fixedGases.ContainsKey(p.Key) ? _fixedGases[p.Key] : p.Value);
      // Sets the finished phase's own alarm as the live value, replacing the one applied above.
      ChangeDeviceAlarmValueAsync(PhaseMode.Actual, _scenario.Phases[index].DeviceAlarm);
      ChangeDeviceAlarmValueAsync(PhaseMode.Next, _scenario.Phases[_scenario.Phases.Count > index + 1 ? index + 1 : 0].DeviceAlarm);

      // Same notifications as StartScenario, now for the next phase.
      PhasePlayingChanged?.Invoke(false);
      PhaseChanged?.Invoke(_scenario.Phases.IndexOf(_currentPhase) + 1);
      ChangingGasesChanged?.Invoke(next.Where(p => p.Value != _gasMonitorState.Get(p.Key).Value).Select(p => p.Key).ToList());
      foreach (var p in next) {
        GasValueChanged?.Invoke(PhaseMode.Next, p.Key, p.Value, _gasMonitorState.GetAlarm(p.Key, p.Value));
      }
    }
  }
}
