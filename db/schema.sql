-- Schema main: the tables that ProfileExec and GeoEgeRepository read and write.
drop schema if exists main cascade;
create schema main;

create table main.classifier_term (
    clt_id serial primary key,
    cl_type integer not null,
    clt_name text not null,
    dir_no integer,
    clt_patterns text);

create table main.geo_index (
    gi_id serial primary key,
    gi_code text not null,
    clt_id integer references main.classifier_term);

create table main.planshet (
    pl_id serial primary key,
    pl_name text not null,
    pl_x_min double precision not null,
    pl_y_min double precision not null,
    pl_x_max double precision not null,
    pl_y_max double precision not null);

create table main.order_result (
    or_id serial primary key,
    order_id integer not null,
    or_user_id integer not null,
    or_status integer not null);

create table main.soil_description (
    sd_id serial primary key,
    sd_text text,
    gi_id integer references main.geo_index,
    clt_id integer references main.classifier_term,
    clt_adj_id integer references main.classifier_term,
    sd_color_r integer,
    sd_color_g integer,
    sd_color_b integer);

create table main.geotech_body (
    gb_id serial primary key,
    order_id integer not null,
    gb_name text not null,
    sd_id integer references main.soil_description);

-- pl_id is 0 for a borehole outside every map sheet.
create table main.boreholl (
    bh_id serial primary key,
    bh_name text,
    bh_num_field text,
    bh_date_bore timestamp,
    bh_coord_x double precision,
    bh_coord_y double precision,
    bh_coord_z double precision,
    bh_depth double precision,
    bh_kind smallint,
    bh_type smallint,
    status text,
    bh_note text,
    pl_id integer);

create table main.order_result_boreholl (
    osb_id serial primary key,
    or_id integer not null references main.order_result,
    bh_id integer not null references main.boreholl,
    osb_own boolean not null);

create table main.boreholl_stratum (
    bs_id serial primary key,
    osb_id integer not null references main.order_result_boreholl on delete cascade,
    sd_id integer references main.soil_description,
    gb_id integer references main.geotech_body,
    bs_nmb integer,
    bs_depth double precision,
    bs_thickness double precision,
    bs_mark double precision,
    bs_abs_mark double precision);

create table main.boreholl_directive (
    bd_id serial primary key,
    osb_id integer not null references main.order_result_boreholl on delete cascade,
    clt_id integer references main.classifier_term,
    bd_top double precision,
    bd_bottom double precision,
    bd_active boolean,
    bd_deleted boolean,
    bd_text text);

create table main.boreholl_chain (
    bc_id serial primary key,
    or_id integer not null references main.order_result,
    bc_xml text);

create table main.boreholl_chain_link (
    bc_id integer references main.boreholl_chain on delete cascade,
    osb_id integer references main.order_result_boreholl on delete cascade,
    bcl_nmb integer not null,
    primary key (bc_id, osb_id));
