/*
 * Declares an exception type offering only a parameterless constructor.
 */
using System;

namespace MiroTro.Exceptions
{
    public class ModuleWarningException: Exception
    {
        public ModuleWarningException(): base()
        {

        }
    }

}
