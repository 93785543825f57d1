/*
 * Builds one instance of every concrete IObserver type in the assembly and keeps them bound to the
 * agents of the current AI environment. Start creates the observers, routes every logger's signal
 * into the game logger model and subscribes to environment changes. Agents of each team are then
 * bound to running observers as they appear and unbound when removed. Mandatory observers run from
 * the start, while others are switched on and off with AttachObserver and DetachObserver, which
 * find an observer by its runtime type. DumpLogs and ToCSV write debug files under the debug path.
 */
using CyneTor.Type;
using CyneTor.Model;
using CyneTor.View;
using RenleTia;
using Valmetec.Service;
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Behaviour;
using System.Reflection;
using Newtonsoft.Json;
using CyneTor.Writer;
using CyneTor.Helper;
using System.IO;

namespace CyneTor.Service
{
    public class ObserverService : AbstractService
    {
        private Fentanor.AI.Core.Msa.Environment _environment;
        public List<IObserver> observers = new List<IObserver>();
        /// <summary>
        /// Holds the positions in observers of the observers that currently receive agents.
        /// </summary>
        private List<int> _runningObserverIndexes = new List<int>();

        private GameLoggerModel _gameLoggerModel;
        private BattleModel _battleModel;

        /// <summary>
        /// Snapshot of the observer count taken after creation; the loops and lookups go only this
        /// far.
        /// </summary>
        private int _observerCount;


        public ObserverService()
        {
        }

        public override void Start()
        {
            _gameLoggerModel = this.GetModel<GameLoggerModel>();
            _battleModel = WaitModel<BattleModel>();

            InitializeObservers();

            _observerCount = observers.Count;

            for (int i = 0; i < _observerCount; i++)
            {
                ILogger logger = observers[i] as ILogger;
                if (logger == null) { continue; }
                logger.signalTriggered.Bind(OnLoggerTriggered);
            }

            EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            EnvironmentManager.instance.environmentRemoved.Bind(OnEnvironmentRemoved);

            // Environment 0 may already exist before the signal was bound, so it is registered
            // directly.
            if (EnvironmentManager.instance.GetEnvironment(0) != null)
            {
                OnEnvironmentAdded(0);
            }
        }

        public override void ModelsReady()
        {
            if (observers == null) { return; }
            for (int i = 0; i < _observerCount; i++)
            {
                observers[i].OnModelsReady();
            }
        }

        private void InitializeObservers()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Type[] types = assembly.GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                System.Type type = types[i];

                // Interfaces also report IsAbstract, so only concrete classes are created. Each
                // one needs a parameterless constructor for Activator.CreateInstance.
                if (!typeof(IObserver).IsAssignableFrom(type) || type.IsAbstract) { continue; }

                IObserver observer = Activator.CreateInstance(type) as IObserver;
                if (observer.isMandatory)
                {
                    // The index recorded is the position the observer is about to take in
                    // observers.
                    _runningObserverIndexes.Add(observers.Count);
                    observer.isAttached = true;
                }
                
                observers.Add(observer);
            }
        }

        private void OnEnvironmentAdded(int index)
        {

            _environment = EnvironmentManager.instance.GetEnvironment(index);
            RegisterTeams();
        }

        private void OnEnvironmentRemoved(int index)
        {
            _environment = null;
        }

        private void RegisterTeams()
        {
            int teamCount = _environment.NumTeams();
            for (int e = 0; e < teamCount; e++)
            {
                Team team = _environment.GetTeamByIndex(e);

                int agentCount = team.agents.Count;
                for (int a = 0; a < agentCount; a++)
                {
                    OnAgentAddedToTeam(team.agents[a]);
                }

                // Agents added later are bound through this signal. The removal signal below is
                // bound only once per environment because of the HasCallback check.
                team.agentAdded.Bind(OnAgentAddedToTeam);
            }

            if (!_environment.agentRemoved.HasCallback(OnAgentRemoved))
            {
                _environment.agentRemoved.Bind(OnAgentRemoved);
            }
        }

        private void OnAgentAddedToTeam(Agent agent)
        {
            int runningCount = _runningObserverIndexes.Count;
            for (int i = 0; i < runningCount; i++)
            {
                observers[_runningObserverIndexes[i]].BindAgent(agent);
            }
        }

        private void OnAgentRemoved(Agent agent)
        {
            int runningCount = _runningObserverIndexes.Count;
            for (int i = 0; i < runningCount; i++)
            {
                observers[_runningObserverIndexes[i]].UnbindAgent(agent);
            }
        }

        private void OnLoggerTriggered(AbstractLog log)
        {
            _gameLoggerModel.data.AddEntry(log);
        }

        public void AttachObserver<T>(T observer) where T : IObserver
        {
            int index = IndexOf(observer);
            // Mandatory observers are always running, so attaching them does nothing. The lookup
            // is by type, so any instance of the observer's class finds the stored one.
            if (observer.isMandatory || index < 0) { return; }

            // Adding the index first means future agents reach this observer through
            // OnAgentAddedToTeam; the loop below covers agents already present.
            _runningObserverIndexes.Add(index);

            if (_environment != null)
            {
                int teamCount = _environment.NumTeams();
                for (int e = 0; e < teamCount; e++)
                {
                    Team team = _environment.GetTeamByIndex(e);

                    int agentCount = team.agents.Count;
                    for (int a = 0; a < agentCount; a++)
                    {
                        observers[index].BindAgent(team.agents[a]);
                    }
                }
            }

            observers[index].isAttached = true;
        }

        public void DetachObserver<T>(T observer) where T : IObserver
        {
            int index = IndexOf(observer);
            if (index < 0 || observers[index].isMandatory) { return; }

            if (_environment != null)
            {
                int teamCount = _environment.NumTeams();
                for (int e = 0; e < teamCount; e++)
                {
                    Team team = _environment.GetTeamByIndex(e);

                    int agentCount = team.agents.Count;
                    for (int a = 0; a < agentCount; a++)
                    {
                        observers[index].UnbindAgent(team.agents[a]);
                    }
                }
            }

            ILogger logObserver = observers[index] as ILogger;
            if (logObserver != null)
            {
                // A logging observer's entries are dropped from the game logger model using its
                // masks.
                _gameLoggerModel.data.ClearClassEntriesList(logObserver.masks);
            }

            // Removes the first entry equal to the index value, not the item at that position.
            _runningObserverIndexes.Remove(index);
            observers[index].isAttached = false;
        }

        private int IndexOf<T>(T observer) where T : IObserver
        {
            for (int i = 0; i < _observerCount; i++)
            {
                if (observers[i].GetType() == observer.GetType())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Matches the exact runtime type, so passing a base type or interface as T gives -1.
        /// </summary>
        public int IndexOf<T>() where T : IObserver
        {
            for (int i = 0; i < _observerCount; i++)
            {
                if (observers[i].GetType() == typeof(T))
                {
                    return i;
                }
            }

            return -1;
        }

        public override void Update()
        {
            
        }

        public string DumpLogs(string name)
        {
            string data = LogWriter.Serialize<IEntry>(_gameLoggerModel.data);

            // Hour and minute are not zero-padded, so 9:05 gives "_9_5". A second dump with the
            // same name in the same minute overwrites the file.
            string hour = "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute;

            string path = ConfigHelper.DEBUG_PATH + _battleModel.currentConfig.templateSceneName + "_" + name + hour + ".json";

            // File.Exists is false for a directory, so CreateDirectory is reached on each call; it
            // leaves an existing directory as it is.
            if (!File.Exists(ConfigHelper.DEBUG_PATH))
            {
                Directory.CreateDirectory(ConfigHelper.DEBUG_PATH);
            }

            File.WriteAllText(path, data);

            return path;
        }

        /// <summary>
        /// Writes the caller's text unchanged to a timestamped .csv file under the debug path and
        /// returns that path.
        /// </summary>
        public string ToCSV(string data)
        {
            string hour = "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute;
            string path = ConfigHelper.DEBUG_PATH + "excellExport" + hour + ".csv";

            if (!File.Exists(ConfigHelper.DEBUG_PATH))
            {
                Directory.CreateDirectory(ConfigHelper.DEBUG_PATH);
            }

            File.WriteAllText(path, data);

            return path;
        }

        public override void Destroy()
        {
        }
    }
}
