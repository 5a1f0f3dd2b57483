/*
 * An empty implementation of IRulesService, with no state or behaviour.
 */
using Acars.Domain.Rules.Interfaces;

namespace Acars.Services;

public class RulesService : IRulesService;
