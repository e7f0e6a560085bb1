/*
 * Specializes the unique-file reservation lock token so that each per-file token it creates is a
 * GenericResourceFileReservationLockToken built from the given resource factory.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;

namespace JaldaLin.Multithreading {
    public class GenericResourceUniqueFileReservationLockToken<TResource> : UniqueFileReservationLockToken<TResource> 
        where TResource : class {
        /// <summary>
        /// The base supplies the file path, token type, options and owner to the lambda, while
        /// TimeSpan.MaxValue and the log come from this constructor.
        /// </summary>
        public GenericResourceUniqueFileReservationLockToken(string directory, string fileNameHint, Func<TResource> resourceFactory, ILogger optionalLog = null, Guid? lockOwner = null) 
            : base(directory, fileNameHint, (filePath, lockTokenType, lockOptions, owner) 
                => new GenericResourceFileReservationLockToken<TResource>(filePath, lockTokenType, TimeSpan.MaxValue, resourceFactory, lockOptions, optionalLog, owner), 
                optionalLog, lockOwner) {
            
        }
    }
}
