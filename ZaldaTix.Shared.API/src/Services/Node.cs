/*
 * Holds one graph node: its Guid, the Guids of its adjacent nodes kept in a set so each neighbour
 * is stored once, and a group flag.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    class Node
    {
        public Guid Id { get; set; }
        public HashSet<Guid> AdjacencyIds { get; set; }
        public bool IsGroup { get; set; }
    }
}
