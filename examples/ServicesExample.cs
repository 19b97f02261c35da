/*
 * Shows a service manager and then a workflow. GreeterReader gives the manager one registration
 * built from GreeterService's type, so after Start the manager can hand that service out through
 * IGreeter. The workflow runs two PrintActivity steps in sequence, and the first raises a
 * notification that the second's execution policy waits on.
 */
using System;
using System.Collections.Generic;
using GaldaVel.ServiceManager;
using GaldaVel.Workflow;

namespace Examples
{
    public interface IGreeter : IService
    {
        string Greet(string text);
    }

    public class GreeterService : Service, IGreeter
    {
        public GreeterService(IServiceManager manager) : base(manager)
        {
        }

        public string Greet(string text)
        {
            return "Hello, " + text;
        }
    }

    /// <summary>
    /// Returns a single registration, loaded from GreeterService's type, as the manager's only
    /// registered service.
    /// </summary>
    public class GreeterReader : RegisteredServiceReader
    {
        protected override List<IRegisteredService> OnGetRegisteredServices()
        {
            var registration = new RegisteredService();
            registration.LoadFromType(typeof(GreeterService));
            return new List<IRegisteredService> { registration };
        }
    }

    public class PrintActivity : Activity
    {
        private readonly string _text;
        private readonly string _notify;

        /// <summary>
        /// Each activity gets a fresh id. A null notify means the activity raises no notification.
        /// </summary>
        public PrintActivity(string text, string notify) : base(Guid.NewGuid())
        {
            _text = text;
            _notify = notify;
        }

        protected override void OnRun(WorkflowContext context)
        {
            Console.WriteLine("activity: " + _text);
            if (_notify != null)
                context.Notify(_notify);
        }
    }

    public class ExampleWorkflow : Workflow
    {
        public ExampleWorkflow(Activity activity) : base(Guid.NewGuid(), activity)
        {
        }
    }

    /// <summary>
    /// services TEXT: starts a service manager with one registered service, calls it with the text, then runs a
    /// two-activity workflow whose first activity notifies the second.
    /// </summary>
    public static class ServicesExample
    {
        public static void Run(string[] args)
        {
            var text = args.Length > 0 ? args[0] : "world";
            // Start must run before GetService. The status is printed again after Stop and Dispose
            // to show the manager's final state.
            var manager = new ServiceManager(new GreeterReader());
            manager.Start();
            var greeter = manager.GetService<IGreeter>();
            Console.WriteLine("{0} is {1}: {2}", greeter.Registration.Name, greeter.Status, greeter.Greet(text));
            manager.Stop();
            manager.Dispose();
            Console.WriteLine("manager: " + manager.Status);

            var save = new PrintActivity("save " + text, "saved");
            // The policy ties this activity to the "saved" notification, which the save activity
            // raises in OnRun.
            var mail = new PrintActivity("mail " + text, null) { ExecutionPolicy = new NotificationExecutionPolicy("saved") };
            using (var workflow = new ExampleWorkflow(new SequentialActivity(new Activity[] { save, mail })))
                workflow.Run(new WorkflowContext(Guid.NewGuid()));
        }
    }
}
