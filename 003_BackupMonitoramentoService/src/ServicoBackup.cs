/*
 * Runs a Windows service that fires a backup routine on a repeating System.Timers.Timer. Start
 * reads the general configuration to pick the timer interval, falling back to a short retry
 * interval when the configuration is absent or cannot be read, and the debug entry point also runs
 * the routine at once. Each tick builds new repositories and services, hands them to a
 * BackupCoordinator, and after a successful run re-reads the configured interval to retune the
 * timer. A lock-guarded flag stops overlapping runs, and stop detaches and disposes the timer.
 */
using BackupMonitoramentoService.Data;
using BackupMonitoramentoService.Services;
using System;
using System.ServiceProcess;
using System.Timers;

namespace BackupMonitoramentoService
{
    public class ServicoBackup : ServiceBase
    {
        /// <summary>
        /// The single active timer, replaced on each start and set to null on stop; its Interval is
        /// also changed from the timer thread after a run.
        /// </summary>
        private Timer _timer;
        private readonly object _lockExecucao = new object();
        /// <summary>
        /// Read and written only inside _lockExecucao; true while a routine is running so that
        /// later ticks are skipped.
        /// </summary>
        private bool _executando;

        /// <summary>
        /// Used when the configuration exists but its interval is zero or negative.
        /// </summary>
        private const int IntervaloPadraoMinutos = 60;
        /// <summary>
        /// Used when the configuration is null or reading it throws, so a missing configuration is
        /// retried sooner than the normal interval.
        /// </summary>
        private const int IntervaloRetryMinutos = 5;

        private System.ComponentModel.IContainer components;

        public ServicoBackup()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            IniciarServico(false);
        }

        protected override void OnStop()
        {
            PararServico();
        }

        /// <summary>
        /// Same start path as OnStart, but it also runs the routine immediately.
        /// </summary>
        public void IniciarDebug()
        {
            IniciarServico(true);
        }

        public void PararDebug()
        {
            PararServico();
        }

        private void IniciarServico(bool executarAgoraNoDebug)
        {
            try
            {
                LogHelper.Info("Serviço iniciado.");

                int intervaloMinutos = IntervaloPadraoMinutos;
                bool configLida = false;

                try
                {
                    ConfigRepository configRepository = new ConfigRepository();
                    Models.BackupConfiguracaoGeral config = configRepository.ObterConfiguracaoGeral();

                    if (config != null)
                    {
                        // For example, an IntervaloMinutos of 0 gives 60, not the 5-minute retry,
                        // because the configuration was still read.
                        intervaloMinutos = config.IntervaloMinutos > 0
                            ? config.IntervaloMinutos
                            : IntervaloPadraoMinutos;
                        configLida = true;
                    }
                    else
                    {
                        LogHelper.Error(
                            "Configuração geral do backup não encontrada. Usando intervalo de retry de " +
                            IntervaloRetryMinutos + " min.", null);
                        intervaloMinutos = IntervaloRetryMinutos;
                    }
                }
                catch (Exception exConfig)
                {
                    intervaloMinutos = IntervaloRetryMinutos;
                    LogHelper.Error(
                        "Não foi possível ler a configuração no start. O serviço vai tentar novamente a cada " +
                        IntervaloRetryMinutos + " min.",
                        exConfig);
                }

                // Detaching and disposing any earlier timer keeps a repeated start from leaving
                // two timers that both call TimerElapsed.
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Elapsed -= TimerElapsed;
                    _timer.Dispose();
                    _timer = null;
                }

                _timer = new Timer();
                // Minutes to milliseconds, for example 60 × 60 × 1000 = 3,600,000 ms.
                _timer.Interval = intervaloMinutos * 60 * 1000;
                _timer.Elapsed += new ElapsedEventHandler(TimerElapsed);
                _timer.AutoReset = true;
                _timer.Start();

                LogHelper.Info("Timer iniciado. Intervalo em minutos: " + intervaloMinutos +
                               (configLida ? "" : " (fallback - config não lida no start)"));

                if (executarAgoraNoDebug)
                {
                    LogHelper.Info("Execução imediata habilitada no modo debug.");
                    // Runs synchronously on the caller's thread, so IniciarDebug returns only
                    // after the first run ends; ExecutarRotina logs its own errors.
                    ExecutarRotina();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Erro ao iniciar serviço.", ex);
                // If the failure came after _timer was assigned, GarantirTimerAtivo leaves that
                // timer as it is.
                GarantirTimerAtivo();
            }
        }

        /// <summary>
        /// Creates a retry-interval timer only when none exists.
        /// </summary>
        private void GarantirTimerAtivo()
        {
            try
            {
                if (_timer == null)
                {
                    _timer = new Timer();
                    _timer.Interval = IntervaloRetryMinutos * 60 * 1000;
                    _timer.Elapsed += new ElapsedEventHandler(TimerElapsed);
                    _timer.AutoReset = true;
                    _timer.Start();

                    LogHelper.Info(
                        "Timer de fallback iniciado (" + IntervaloRetryMinutos + " min) após falha no start.");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Falha ao iniciar timer de fallback.", ex);
            }
        }

        /// <summary>
        /// Called only after a successful run. It lets a service that started on the retry or
        /// default interval move to the configured one without a restart.
        /// </summary>
        private void AjustarIntervaloConfigurado()
        {
            try
            {
                ConfigRepository configRepository = new ConfigRepository();
                Models.BackupConfiguracaoGeral config = configRepository.ObterConfiguracaoGeral();

                // When the configuration is null or its interval is not positive, the current
                // interval is kept, so a 5-minute fallback timer stays in place.
                if (config != null && config.IntervaloMinutos > 0 && _timer != null)
                {
                    double novoIntervalo = config.IntervaloMinutos * 60d * 1000d;

                    // Compares doubles with a 1 ms tolerance, so the timer is changed and logged
                    // only when the configured value really differs.
                    if (Math.Abs(_timer.Interval - novoIntervalo) > 1)
                    {
                        _timer.Interval = novoIntervalo;
                        LogHelper.Info("Intervalo do timer ajustado para " + config.IntervaloMinutos + " min.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Falha ao ajustar intervalo do timer (mantido o atual).", ex);
            }
        }

        private void PararServico()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Elapsed -= TimerElapsed;
                    _timer.Dispose();
                    _timer = null;
                }

                LogHelper.Info("Serviço finalizado.");
            }
            catch (Exception ex)
            {
                LogHelper.Error("Erro ao parar serviço.", ex);
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so runs can overlap; ExecutarRotina's flag
        /// prevents that.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ExecutarRotina();
            }
            catch (Exception ex)
            {
                LogHelper.Error("Erro no disparo do timer.", ex);
            }
        }

        private void ExecutarRotina()
        {
            // Checks and sets the flag under the lock but does the work outside it, so an
            // overlapping tick returns at once and logs that it was skipped instead of waiting.
            lock (_lockExecucao)
            {
                if (_executando)
                {
                    LogHelper.Info("Rotina ignorada: execução já em andamento.");
                    return;
                }

                _executando = true;
            }

            try
            {
                LogHelper.Info("Iniciando rotina de backup.");

                // New instances on every run mean configuration changes are read fresh each time.
                ConfigRepository configRepository = new ConfigRepository();
                MonitoramentoRepository monitoramentoRepository = new MonitoramentoRepository();
                BackupExecutor executor = new BackupExecutor();
                EndpointMonitorService endpointMonitorService = new EndpointMonitorService();

                BackupCoordinator coordinator = new BackupCoordinator(
                    configRepository,
                    monitoramentoRepository,
                    executor,
                    endpointMonitorService
                );

                coordinator.Executar();

                LogHelper.Info("Rotina de backup finalizada com sucesso.");
                // Reached only when Executar did not throw, so a failed run keeps the current
                // interval.
                AjustarIntervaloConfigurado();
            }
            catch (Exception ex)
            {
                LogHelper.Error("Erro ao executar rotina de backup.", ex);
            }
            finally
            {
                // Clearing the flag in finally is required: if an exception left it true, every
                // later tick would be skipped.
                lock (_lockExecucao)
                {
                    _executando = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ServiceName = "BackupMonitoramentoService";
        }
    }
}
