-- The tables that the mappers in Models/EfMappings name. The context's initializer is off, so
-- Entity Framework never creates them: the start script makes the database from this file.
CREATE TABLE intranet_report_contracts (
    ContractId INTEGER PRIMARY KEY,
    Name TEXT NOT NULL
);

CREATE TABLE intranet_report_services (
    ServiceId INTEGER PRIMARY KEY,
    Name TEXT NOT NULL
);

CREATE TABLE intranet_report_employees (
    EmployeeReportId INTEGER PRIMARY KEY,
    Created DATETIME NOT NULL,
    Comment TEXT,
    Hours DECIMAL NOT NULL,
    ContractId INTEGER NOT NULL REFERENCES intranet_report_contracts (ContractId),
    ServiceId INTEGER NOT NULL REFERENCES intranet_report_services (ServiceId)
);

CREATE TABLE intranet_report_service_contract (
    ServiceId INTEGER NOT NULL,
    ContractId INTEGER NOT NULL,
    PRIMARY KEY (ServiceId, ContractId)
);
