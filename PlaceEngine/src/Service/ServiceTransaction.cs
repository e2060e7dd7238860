/*
 * Wraps calls on a ComPEServiceFuncs object so that an exception thrown by the supplied delegate
 * is logged and turned into a NoConnection status on the form rather than reaching the caller.
 */
using System;
using PlaceEngineServiceLib;
using System.ServiceProcess;

namespace PlaceEngine.Service
{
    public class ServiceTransaction
    {
        private FormXP form;
        private ComPEServiceFuncs service;

        public ServiceTransaction(FormXP form, ComPEServiceFuncs service)
        {
            this.form = form;
            this.service = service;
        }

        public delegate void ExecuteImplDelegate(ComPEServiceFuncs service);

        public void Execute(ExecuteImplDelegate impl)
        {
            try
            {
                // The delegate receives the service given to the constructor; Execute returns
                // nothing, so a failure shows only through the form status.
                impl(service);
            }
            catch (Exception e)
            {
                // The window shows the failure instead of the status it was left at.
                Debug.Error("error. ServiceTransaction.Execute.", e);
                form.BeginTSetStatus(Status.NoConnection);
            }
        }
    }
}
