/*
 * A recovery strategy whose procedure closes the failed module; the one-argument constructor
 * matches any exception type.
 */
using System;
using Bradeto;

namespace Bradeto.App
{
    public class ModuleCloseStrategy : ModuleRecoveryStrategy
    {

        public ModuleCloseStrategy(Type aModuleType, Type aExceptionType) 
        : base(aModuleType, aExceptionType, m => m.Close())
        {
        }

        public ModuleCloseStrategy(Type aModuleType)
            : this(aModuleType, typeof(Exception))
        {
        }
    }
}
